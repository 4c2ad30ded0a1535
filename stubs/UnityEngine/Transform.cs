// Stand-in for Unity's engine: Transform, translation only (src/ never rotates or scales).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Setting the parent keeps the world position, as the engine does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if ( parentTransform != null ) {
					parentTransform.children.Remove( this );
				}
				parentTransform = value;
				if ( value != null ) {
					value.children.Add( this );
				}
				position = world;
			}
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public Matrix4x4 worldToLocalMatrix {
			get { return new Matrix4x4 { translation = Vector3.zero - position }; }
		}

		public Vector3 TransformPoint( Vector3 point ) {
			return position + point;
		}

		public Transform FindChild( string name ) {
			return children.Find( c => c.name == name );
		}

		// Walks a copy, so children may be destroyed while they are visited.
		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}
}
