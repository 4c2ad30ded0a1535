// Stand-in for Unity's engine: Gizmos, Debug and the attributes src/ uses. The scene view's
// renderer is not rebuilt: each gizmo call writes one line to standard output.
using System;

namespace UnityEngine {
	public static class Gizmos {
		public static Color color { get; set; }

		public static void DrawLine( Vector3 from, Vector3 to ) {
			Console.WriteLine( "Gizmos.DrawLine " + from + " " + to + " " + color );
		}

		public static void DrawIcon( Vector3 center, string name ) {
			DrawIcon( center, name, true );
		}

		public static void DrawIcon( Vector3 center, string name, bool allowScaling ) {
			Console.WriteLine( "Gizmos.DrawIcon " + center + " " + name );
		}
	}

	public static class Debug {
		public static void Log( object message ) {
			Console.WriteLine( message );
		}

		public static void LogWarning( object message ) {
			Console.WriteLine( "Warning: " + message );
		}
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class SerializeField : Attribute {
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class HideInInspector : Attribute {
	}

	[AttributeUsage( AttributeTargets.Class )]
	public class ExecuteInEditMode : Attribute {
	}
}
