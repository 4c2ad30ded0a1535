/*
 * Checks editor-side behaviour: hiding points as stored data and showing them again, per-vertex
 * handles, tangent handles made on a repaint, and a point appended after a curve. Each test sets a
 * public flag and then calls the matching Update method or broadcasts OnDrawGizmos, as the editor
 * would.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : SceneTest {
	[Fact]
	public void HidingStoresPointsAsDataAndShowingRebuildsThem() {
		PlatformBuilder pb = PlatformWithPoints( 3 );
		Point( pb, 1 ).IsBezier = true;
		Point( pb, 1 ).transform.position += Vector3.up;
		// The first repaint gives the new Bezier point the tangent handles that the next line
		// moves. The second repaint follows that move, before the points are hidden.
		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );
		Point( pb, 1 ).Handle.startTangent.localPosition = new Vector3( 2, 3, 0 );
		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );

		pb.hidePoints = true;
		pb.UpdatePoints();
		Assert.Empty( pb.GetIndividualPoints() );
		Assert.Equal( new[] { 0, 1, 2 }, pb.points.Select( p => p.ID ) );

		pb.hidePoints = false;
		pb.UpdatePoints();
		var points = pb.GetIndividualPoints().Select( g => g.GetComponent<PlatformPoint>() ).ToList();
		Assert.Equal( new[] { "Ground_0", "Ground_1", "Ground_2" }, points.Select( p => p.name ) );
		// x is point 1's 5-unit spacing and y is the upward move, so the position survives hiding.
		// The platform sits at the origin, so local equals world.
		Assert.Equal( new Vector3( 5, 1, 0 ), points[1].transform.localPosition );
		Assert.Equal( new[] { false, true, false }, points.Select( p => p.IsBezier ) );
		Assert.Equal( new Vector3( 2, 3, 0 ), points[1].Handle.startTangent.localPosition );
		Assert.True( points[2].Handle.endTangent );
		Assert.True( pb.points == null || pb.points.Count == 0 );
	}

	// A built platform of two points with vertex editing switched on.
	static PlatformBuilder EditingVertices() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		pb.BuildMesh();
		pb.modifyVectorPoints = true;
		pb.UpdateMeshModifier();
		return pb;
	}

	[Fact]
	public void VertexEditingPutsAHandleOnEachVertexAndWritesMovesBack() {
		PlatformBuilder pb = EditingVertices();
		Transform handles = pb.transform.FindChild( "Handles" );
		// Two points make a 32-vertex mesh, the same count StartTests asserts, and each vertex
		// gets one handle.
		Assert.Equal( 32, handles.Cast<Transform>().Count() );

		handles.Cast<Transform>().ElementAt( 1 ).position += Vector3.up;
		pb.UpdateMeshModifier();
		// Vertex 1 moves with handle 1: up 1 from the origin gives (0, 1, 0).
		Assert.Equal( new Vector3( 0, 1, 0 ), pb.GetComponent<MeshFilter>().sharedMesh.vertices[1] );

		pb.modifyVectorPoints = false;
		pb.UpdateMeshModifier();
		Assert.True( handles == null );
	}

	[Fact]
	public void MissingHandlesSwitchVertexEditingOff() {
		PlatformBuilder pb = EditingVertices();

		GameObject.DestroyImmediate( pb.transform.FindChild( "Handles" ).gameObject );
		pb.UpdateMeshModifier();

		Assert.False( pb.modifyVectorPoints );
	}

	[Fact]
	public void RepaintGivesBezierSegmentsHandlesAndStraightOnesNone() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		PlatformPoint first = Point( pb, 0 ), second = Point( pb, 1 );
		first.IsBezier = true;

		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );
		Assert.Equal( new Vector3( 1, 5, 0 ), first.Handle.startTangent.localPosition );
		Assert.Equal( new Vector3( -1, 5, 0 ), second.Handle.endTangent.localPosition );

		first.IsBezier = false;
		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );
		Assert.True( first.Handle.startTangent == null && second.Handle.endTangent == null );
	}

	[Fact]
	public void APointAddedAfterTheLastLetsTheFormerLastCurve() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		pb.BuildMesh();
		pb.AddPoint();
		Point( pb, 1 ).IsBezier = true;

		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );
		pb.BuildMesh();

		Assert.True( Point( pb, 1 ).Handle.startTangent );
		// Each end cap has 8 vertices, and each of the four strips has 2 per path point. That
		// makes 23 path points: by the count MeshTests uses, the three points plus 20 samples on
		// the curved segment.
		Assert.Equal( 8 + 4 * 2 * 23 + 8, pb.GetComponent<MeshFilter>().sharedMesh.vertices.Length );
	}
}
