/*
 * Marks one control point of a platform path and manages its optional bezier tangents, each a
 * child object carrying a BezierHelper. GetHandle creates the handle data lazily, and its start
 * and end vectors remember the tangent positions, so LoadHandles can rebuild removed tangents
 * where they were. CheckForFirstOrLast sets the IsFirst and IsLast flags from the owning
 * PlatformBuilder's point list. Those flags stop the last point from getting an outgoing tangent
 * and the first point from getting an incoming one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlatformPoint : MonoBehaviour {

	[SerializeField]
	[HideInInspector]
	public int pointID;
	[SerializeField]
	[HideInInspector]
	public bool IsBezier = false;
	[SerializeField]
	[HideInInspector]
	public BezierHandle Handle;
	[SerializeField]
	[HideInInspector]
	public bool IsLast = false;
	[HideInInspector]
	[SerializeField]
	public bool IsFirst = false;

	[System.Serializable]
	public class BezierHandle {
		[SerializeField]
		public int ID = 0;
		[SerializeField]
		public Transform startTangent;
		[SerializeField]
		public Transform endTangent;
		[SerializeField]
		public Vector3 start;
		[SerializeField]
		public Vector3 end;
		[SerializeField]
		public int Smoothness;

		void OnDrawGizmos()
		{
			if ( ( this.startTangent != null ))
			{
				Gizmos.DrawIcon( this.startTangent.position, "StartHandle_" + ID );
				start = startTangent.localPosition;
			}
			if ( ( this.endTangent != null))
			{
				Gizmos.DrawIcon( this.endTangent.position, "EndHandle_" + ID );
				end = endTangent.localPosition;
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawIcon( this.transform.position, this.transform.name, true );
		BezierHandle handle = this.GetHandle ();

		// Copying the tangents' local positions on each gizmo pass keeps start and end current
		// after a tangent is dragged, so a later reload puts the tangent back there.
		if ( ( handle.startTangent != null ))
		{
			handle.start = handle.startTangent.localPosition;
		}
		if ( ( handle.endTangent != null))
		{
			handle.end = handle.endTangent.localPosition;
		}

	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon( this.transform.position, this.transform.name, true );
	}

	/// <summary>
	/// Only the id and the parent are set, and the object keeps its default name.
	/// </summary>
	public static GameObject CreatePoint( int pointID, Transform parent ) {
		GameObject point = new GameObject ();
		PlatformPoint pPoint = point.AddComponent< PlatformPoint > ();
		pPoint.pointID = pointID;
		point.transform.parent = parent;

		return point;
	}

	public BezierHandle GetHandle() {
		// A new handle gets the point's id and 20 samples per curve segment.
		if ( Handle == null ) {
			Handle = new BezierHandle ();
			Handle.ID = this.pointID;
			Handle.Smoothness = 20;
		}

		return Handle;
	}

	public void LoadHandles( bool isNextPoint ) {
		BezierHandle handle = GetHandle ();
		// A bezier point gets an outgoing handle, and a point that follows a bezier point gets an
		// incoming one; a point can be both.
		if ( IsBezier ) {
			this.AddStartHandle (handle.start);
		}
		if ( isNextPoint ) {
			this.AddEndHandle (handle.end);
		}
	}

	public void LoadStartHandle() {
		BezierHandle handle = GetHandle ();
		this.AddStartHandle (handle.start);
	}

	public void LoadEndHandle() {
		BezierHandle handle = GetHandle ();
		this.AddEndHandle (handle.end);
	}

	public void AddStartHandle( Vector3 pos ) {
		BezierHandle handle = GetHandle ();
		// At most one start tangent is created, and none is created on the last point.
		if ( handle.startTangent == null && !IsLast ) {
			GameObject start = new GameObject ( "StartHandle_" + name );
			start.transform.parent = this.transform;
			BezierHelper helper = start.AddComponent<BezierHelper>();
			helper.ID = handle.ID;
			handle.startTangent = start.transform;

			// A zero vector, which is the default of a fresh handle, places the tangent at local
			// (1, 5, 0). The end tangent mirrors this at (-1, 5, 0).
			if ( pos == Vector3.zero )
				handle.startTangent.localPosition = Vector3.up * 5 + Vector3.right * 1;//Position
			else
				handle.startTangent.localPosition = pos;

			handle.start = handle.startTangent.localPosition;
		}

	}

	public void AddEndHandle( Vector3 pos ) {
		BezierHandle handle = GetHandle ();
		if ( handle.endTangent == null && !IsFirst ) {

			GameObject end = new GameObject ( "EndHandle_" + name );
			end.transform.parent = this.transform;
			BezierHelper helper = end.AddComponent<BezierHelper>();
			helper.ID = handle.ID;
			handle.endTangent = end.transform;

			if ( pos == Vector3.zero )
				handle.endTangent.localPosition = Vector3.up * 5 - Vector3.right * 1;//Position
			else
				handle.endTangent.localPosition = pos;
			handle.end = handle.endTangent.localPosition;
		}
	}

	public void RemoveStartHandle() {
		BezierHandle handle = GetHandle ();
		// DestroyImmediate also works in the editor outside play mode, and the destroyed Transform
		// then compares equal to null, so AddStartHandle can create a new one. The saved start
		// position is kept.
		if ( handle.startTangent ) {
			UnityEngine.Object.DestroyImmediate( handle.startTangent.gameObject );
		}
	}
	public void RemoveEndHandle() {
		BezierHandle handle = GetHandle ();
		if ( handle.endTangent ) {
			UnityEngine.Object.DestroyImmediate( handle.endTangent.gameObject );
		}
	}

	public Vector3[] GetBezierPoints( Vector3 endPoint, Vector3 endHandle ) {
		BezierHandle handle = GetHandle ();
		// With Smoothness 20 the step is 0.05, and the samples run from t = 0.05 up to about 1.
		// The point's own position (t = 0) is left out, and the last sample lands near endPoint. A
		// Smoothness of 0 gives an empty array.
		float step = 1f / handle.Smoothness;
		float t = step;
		Vector3 point;
		List<Vector3> points = new List<Vector3> ();
		for ( int i = handle.Smoothness; i > 0; i-- ) {
			// Cubic Bernstein form that mixes this point's world position, the start tangent's
			// world position, endHandle and endPoint. startTangent must exist.
			point = Pow(1.0f - t,3) * this.transform.position + 3 * Pow(1.0f -t, 2) * t * handle.startTangent.position + 3 * ( 1.0f - t ) * Pow (t, 2) * endHandle + Pow(t,3) * endPoint;
			points.Add ( point );
			t += step;
		}
		return points.ToArray ();
	}

	public static void DrawBezier( Vector3[] bezierPoints ) {
		if ( bezierPoints != null ) {
			for ( int i = 0; i < bezierPoints.Length; i++ ) {
				// n samples give n - 1 red segments, because the last sample has no successor.
				if ( !( i == bezierPoints.Length-1 ) ) {
					Gizmos.color = Color.red;
					Gizmos.DrawLine ( bezierPoints [ i ], bezierPoints [ i + 1 ] );
				}
			}
		}
	}

	/// <summary>
	/// Call this before LoadHandles, AddStartHandle or AddEndHandle, since those read IsFirst and
	/// IsLast.
	/// </summary>
	public void CheckForFirstOrLast() {
		IsFirstPoint ();
		IsLastPoint ();
	}

	/// <summary>
	/// Multiplies a by itself until the count reaches b, so Pow(0.5, 3) goes 0.5, 0.25, 0.125. Any
	/// b of 1 or less returns a.
	/// </summary>
	float Pow(float a, float b) {
		float temp = a;
		for ( int i = 1; i < b; i++ ) {
			temp *= a;
		}
		return temp;
	}

	void IsLastPoint() {
		PlatformBuilder builder = GetRootTransform ().GetComponent<PlatformBuilder> ();
		List<GameObject> points = builder.GetIndividualPoints ();
		this.IsLast = points [ points.IndexOf ( this.gameObject ) ] == points [ points.Count - 1 ];
	}

	void IsFirstPoint() {
		PlatformBuilder builder = GetRootTransform ().GetComponent<PlatformBuilder> ();
		List<GameObject> points = builder.GetIndividualPoints ();
		this.IsFirst = points.IndexOf ( this.gameObject )  == 0;
	}

	/// <summary>
	/// Walks up from the parent until it finds a PlatformBuilder, stopping at the scene root, which
	/// is returned even when it has none.
	/// </summary>
	public Transform GetRootTransform() {
		Transform parentHolder = this.transform.parent;
		while ( parentHolder != this.transform.root ) {
			if ( parentHolder.GetComponent<PlatformBuilder> () != null ) {
				break;
			}
			parentHolder = parentHolder.parent;
		}
		return parentHolder;
	}
}
