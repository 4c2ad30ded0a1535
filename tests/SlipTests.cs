using System.Linq;
using UnityEngine;
using Xunit;

public class SlipTests : SceneTest {
	[Fact]
	public void VertexEditingWorksTheFirstTimeItIsSwitchedOn() {
		PlatformBuilder pb = StartPlatform();
		pb.AddPoint();
		pb.AddPoint();
		pb.BuildMesh();

		pb.modifyVectorPoints = true;
		pb.UpdateMeshModifier();

		Assert.True( pb.modifyVectorPoints );
		Assert.Equal( 32, pb.transform.FindChild( "Handles" ).Cast<Transform>().Count() );
	}

	[Fact]
	public void APointAddedAfterTheLastLetsTheFormerLastCurve() {
		PlatformBuilder pb = StartPlatform();
		pb.AddPoint();
		PlatformPoint second = pb.AddPoint().GetComponent<PlatformPoint>();
		pb.BuildMesh();
		pb.AddPoint();
		second.IsBezier = true;

		pb.gameObject.BroadcastMessage( "OnDrawGizmos" );
		pb.BuildMesh();

		Assert.True( second.Handle.startTangent );
		Assert.Equal( 6, pb.GetComponent<MeshFilter>().sharedMesh.subMeshCount );
	}
}
