// Stand-in for Unity's engine: Object, GameObject, Component, MonoBehaviour and the live scene.
// Unity cannot run here; this keeps only what src/ calls, behaving as the engine does for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		bool destroyed;
		string objectName = "";

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object compares equal to null and converts to false, as in the engine.
		static bool Alive( Object o ) {
			return !ReferenceEquals( o, null ) && !o.destroyed;
		}

		public static bool operator ==( Object a, Object b ) {
			if ( !Alive( a ) || !Alive( b ) ) {
				return !Alive( a ) && !Alive( b );
			}
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b ) {
			return !( a == b );
		}

		public static implicit operator bool( Object o ) {
			return Alive( o );
		}

		public override bool Equals( object o ) {
			return ReferenceEquals( this, o );
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static void DestroyImmediate( Object o ) {
			if ( !Alive( o ) ) {
				return;
			}
			GameObject go = o as GameObject;
			if ( go != null ) {
				go.SendMessage( "OnDestroy" );
				foreach ( Transform child in go.transform ) {
					DestroyImmediate( child.gameObject );
				}
				go.transform.parent = null;
				GameObject.scene.Remove( go );
				foreach ( Component c in go.components ) {
					c.destroyed = true;
				}
			}
			Component comp = o as Component;
			if ( comp != null ) {
				comp.gameObject.components.Remove( comp );
			}
			o.destroyed = true;
		}

		public static Object[] FindObjectsOfType( Type type ) {
			return GameObject.scene.SelectMany( g => g.components ).Where( c => type.IsInstanceOfType( c ) ).ToArray<Object>();
		}
	}

	public class GameObject : Object {
		// Every live GameObject, in creation order.
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }

		public GameObject() : this( "New Game Object" ) {
		}

		public GameObject( string name ) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add( this );
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add( c );
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find( string name ) {
			return scene.FirstOrDefault( g => g.name == name );
		}

		// Calls the named method, public or not, on each component of this object.
		public void SendMessage( string methodName ) {
			foreach ( Component c in components.ToArray() ) {
				MethodInfo m = c.GetType().GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
				if ( m != null && c ) {
					m.Invoke( c, null );
				}
			}
		}

		// As SendMessage, on this object and then on every child, depth first.
		public void BroadcastMessage( string methodName ) {
			SendMessage( methodName );
			foreach ( Transform child in transform ) {
				if ( child ) {
					child.gameObject.BroadcastMessage( methodName );
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		// This object's components first, then each child's, depth first.
		public Component[] GetComponentsInChildren( Type type ) {
			List<Component> found = gameObject.components.Where( c => type.IsInstanceOfType( c ) ).ToList();
			foreach ( Transform child in transform ) {
				found.AddRange( child.GetComponentsInChildren( type ) );
			}
			return found.ToArray();
		}
	}

	public class MonoBehaviour : Component {
	}
}
