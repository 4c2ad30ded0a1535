/*
 * Checks the mesh that BuildMesh makes: a six-submesh box for straight points, shared with the
 * collider and local to the platform, and extra samples and submeshes for Bezier points and
 * foliage. It also checks that no mesh remains after ClearMesh or once every point is gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MeshTests : SceneTest {
	static Mesh MeshOf( PlatformBuilder pb ) {
		return pb.GetComponent<MeshFilter>().sharedMesh;
	}

	[Fact]
	public void BuildMeshExtrudesABoxAlongStraightPoints() {
		PlatformBuilder pb = StartPlatform();
		// Moving the platform to x = 10 first shows that the vertices are local: the corners below
		// still start at x = 0.
		pb.transform.position = new Vector3( 10, 0, 0 );
		pb.AddPoint();
		pb.AddPoint();

		pb.BuildMesh();

		Mesh mesh = MeshOf( pb );
		Assert.Equal( 6, mesh.subMeshCount );
		Assert.Same( mesh, pb.GetComponent<MeshCollider>().sharedMesh );
		var corners = from x in new[] { 0f, 5f } from y in new[] { 0f, -5f } from z in new[] { 0f, -2f } select ( x, y, z );
		Assert.Equal( corners.OrderBy( c => c ), mesh.vertices.Select( v => ( v.x, v.y, v.z ) ).Distinct().OrderBy( c => c ) );
		Assert.Equal( new Vector3( 10, 0, 0 ), pb.transform.position );
	}

	[Fact]
	public void BezierPointAddsSmoothnessSamplesAndFoliageAddsSubmeshes() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		PlatformPoint first = Point( pb, 0 );
		first.IsBezier = true;
		first.GetHandle().Smoothness = 4;
		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );

		pb.BuildMesh();

		// Six path points (two, plus four samples): each strip has 12 vertices, each cap 8.
		Vector3[] vertices = MeshOf( pb ).vertices;
		Assert.Equal( 8 + 4 * 12 + 8, vertices.Length );
		// Index 13 is the second vertex of path point 2, the sample at t = 1/2 on the curve from
		// (0,0,0) through tangents (1,5,0) and (4,5,0) to (5,0,0). The weights 1/8, 3/8, 3/8, 1/8
		// give (2.5, 3.75, 0).
		Assert.Equal( new Vector3( 2.5f, 3.75f, 0 ), vertices[8 + 2 * 2 + 1] );
		// Path point 4 is the last sample, at t = 1, which lands on the second point.
		Assert.Equal( new Vector3( 5, 0, 0 ), vertices[8 + 2 * 4 + 1] );

		pb.includeFoliage = true;
		pb.BuildMesh();
		Assert.Equal( 19, MeshOf( pb ).subMeshCount );
	}

	[Fact]
	public void BezierLastPointLosesItsStartHandle() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		PlatformPoint last = Point( pb, 1 );
		last.IsBezier = true;
		last.LoadStartHandle();

		pb.BuildMesh();

		Assert.True( last.Handle.startTangent == null );
	}

	[Fact]
	public void ClearMeshAndBuildingWithoutPointsLeaveNoMesh() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		pb.BuildMesh();
		pb.ClearMesh();
		Assert.True( MeshOf( pb ) == null );
		Assert.True( pb.GetComponent<MeshCollider>().sharedMesh == null );

		pb.BuildMesh();
		pb.GetIndividualPoints().ForEach( GameObject.DestroyImmediate );
		pb.BuildMesh();
		Assert.True( MeshOf( pb ) == null );
	}
}
