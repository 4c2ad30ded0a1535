using System.Linq;
using UnityEngine;
using Xunit;

public class PointTests : SceneTest {
	[Fact]
	public void AddPointNamesAndSpacesPointsAndNamesThePlatform() {
		PlatformBuilder pb = StartPlatform();
		for ( int i = 0; i < 3; i++ ) {
			pb.AddPoint();
		}

		var points = pb.GetIndividualPoints();
		Assert.Equal( new[] { "Ground_0", "Ground_1", "Ground_2" }, points.Select( p => p.name ) );
		Assert.Equal( new[] { 0f, 5f, 10f }, points.Select( p => p.transform.position.x ) );
		Assert.Equal( "Platform_0", pb.name );
	}
}
