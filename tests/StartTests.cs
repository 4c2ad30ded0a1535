/*
 * Checks what Start does for a platform whose points are stored as hidden data: renaming a name
 * clash, rebuilding a missing mesh, and destroying the mesh along with the platform.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest {
	[Fact]
	public void StartRenamesAnotherPlatformOfTheSameNameAndRebuildsBoth() {
		PlatformBuilder first = PlatformWithPoints( 2 );
		PlatformBuilder copy = HiddenPlatform( first.name, 2 );

		copy.gameObject.SendMessage( "Start" );

		// The copy, started here, takes Platform_0, and the platform that already held that name
		// is renamed Platform_1.
		Assert.Equal( "Platform_1", first.name );
		Assert.Equal( "Platform_0", copy.name );
		foreach ( PlatformBuilder pb in new[] { first, copy } ) {
			Assert.Equal( 6, pb.GetComponent<MeshFilter>().sharedMesh.subMeshCount );
		}
		Assert.Equal( 2, first.GetIndividualPoints().Count );
		Assert.Equal( 2, copy.points.Count );
		Assert.Empty( copy.GetIndividualPoints() );
	}

	[Fact]
	public void StartRebuildsAMissingMeshFromAtLeastTwoHiddenPoints() {
		PlatformBuilder two = HiddenPlatform( "Two", 2 );
		PlatformBuilder one = HiddenPlatform( "One", 1 );

		two.gameObject.SendMessage( "Start" );
		one.gameObject.SendMessage( "Start" );

		Assert.Equal( 32, two.GetComponent<MeshFilter>().sharedMesh.vertices.Length );
		Assert.True( two.hidePoints );
		Assert.Equal( 2, two.points.Count );
		// One stored point is too few for a mesh, while two give the 32-vertex mesh and the points
		// stay hidden.
		Assert.Null( one.GetComponent<MeshFilter>().sharedMesh );
	}

	[Fact]
	public void DestroyingThePlatformDestroysItsMesh() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		pb.BuildMesh();
		Mesh mesh = pb.GetComponent<MeshFilter>().sharedMesh;

		GameObject.DestroyImmediate( pb.gameObject );

		Assert.True( mesh == null );
	}
}
