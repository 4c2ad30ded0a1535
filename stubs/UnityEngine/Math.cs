// Stand-in for Unity's engine: the value types src/ calls.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3( float x, float y, float z ) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
		public static Vector3 left { get { return new Vector3( -1, 0, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public static Vector3 back { get { return new Vector3( 0, 0, -1 ); } }

		public static Vector3 operator +( Vector3 a, Vector3 b ) {
			return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static Vector3 operator -( Vector3 a, Vector3 b ) {
			return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		}

		public static Vector3 operator *( Vector3 a, float d ) {
			return new Vector3( a.x * d, a.y * d, a.z * d );
		}

		public static Vector3 operator *( float d, Vector3 a ) {
			return a * d;
		}

		// Equal within the engine's small tolerance (a distance under 1e-5).
		public static bool operator ==( Vector3 a, Vector3 b ) {
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
		}

		public static bool operator !=( Vector3 a, Vector3 b ) {
			return !( a == b );
		}

		public override bool Equals( object o ) {
			// Equals uses the tolerant == here, unlike Unity, whose Vector3.Equals compares the
			// three components exactly. xUnit's Assert.Equal calls Equals, so vector asserts in
			// the tests pass within the tolerance.
			return o is Vector3 && this == (Vector3) o;
		}

		public override int GetHashCode() {
			return HashCode.Combine( x, y, z );
		}

		public override string ToString() {
			return string.Format( CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z );
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2( float x, float y ) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color( float r, float g, float b, float a ) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green { get { return new Color( 0, 1, 0, 1 ); } }
		public static Color red { get { return new Color( 1, 0, 0, 1 ); } }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }

		public override string ToString() {
			return string.Format( CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a );
		}
	}

	// Translation only: the stand-in's transforms never rotate or scale.
	public struct Matrix4x4 {
		internal Vector3 translation;

		public Vector3 MultiplyPoint( Vector3 point ) {
			return point + translation;
		}
	}
}
