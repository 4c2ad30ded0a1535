using System.Linq;
using UnityEngine;
using Xunit;

public class PointTests : SceneTest {
	[Fact]
	public void AddPointNamesAndSpacesPointsAndNamesThePlatform() {
		PlatformBuilder pb = PlatformWithPoints( 3 );

		var points = pb.GetIndividualPoints();
		Assert.Equal( new[] { "Ground_0", "Ground_1", "Ground_2" }, points.Select( p => p.name ) );
		Assert.Equal( new[] { 0f, 5f, 10f }, points.Select( p => p.transform.position.x ) );
		Assert.Equal( "Platform_0", pb.name );
	}

	[Fact]
	public void AddPointContinuesFromTheHighestIdAndReusesNoGap() {
		PlatformBuilder pb = PlatformWithPoints( 3 );
		GameObject.DestroyImmediate( pb.GetIndividualPoints()[1] );

		PlatformPoint added = pb.AddPoint().GetComponent<PlatformPoint>();

		// IDs continue from the highest one left (2), so the freed ID 1 is not reused, and the
		// position is 3 × 5 along x.
		Assert.Equal( 3, added.pointID );
		Assert.Equal( "Ground_3", added.name );
		Assert.Equal( new Vector3( 15, 0, 0 ), added.transform.position );
	}

	[Fact]
	public void NewNamesSkipThoseTaken() {
		new GameObject( "Platform_0" );
		PlatformBuilder pb = PlatformWithPoints( 1 );
		pb.GetIndividualPoints()[0].name = "Ground_1";

		Assert.Equal( "Platform_1", pb.name );
		// Ground_0 is free once the only point has been renamed. For 1, the taken Ground_1 is
		// skipped, giving Ground_2.
		Assert.Equal( "Ground_0", pb.GenerateNewChildName( 0 ) );
		Assert.Equal( "Ground_2", pb.GenerateNewChildName( 1 ) );
	}

	[Fact]
	public void PointsListSortedByIdAndPointObjsSpansPlatforms() {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		Point( pb, 0 ).pointID = 5;
		PlatformWithPoints( 1 );

		// The list is sorted by pointID: Ground_1 keeps ID 1 and comes before Ground_0, which now
		// has ID 5.
		Assert.Equal( new[] { "Ground_1", "Ground_0" }, pb.GetIndividualPoints().Select( p => p.name ) );
		// PointObjs counts the points of every platform in the scene: 2 + 1.
		Assert.Equal( 3, PlatformBuilder.PointObjs.Length );
	}

	[Fact]
	public void NextPointsLoadTheirIncomingHandleAndFirstAndLastRefuseTheirOuterOnes() {
		PlatformBuilder pb = PlatformWithPoints( 3 );
		PlatformPoint first = Point( pb, 0 ), middle = Point( pb, 1 ), last = Point( pb, 2 );
		first.CheckForFirstOrLast();
		last.CheckForFirstOrLast();
		middle.IsBezier = true;
		middle.LoadHandles( true );
		Assert.True( middle.Handle.startTangent && middle.Handle.endTangent );

		first.AddEndHandle( Vector3.zero );
		last.AddStartHandle( Vector3.zero );
		first.LoadHandles( true );
		last.LoadHandles( true );

		Assert.True( first.IsFirst && last.IsLast );
		Assert.Null( first.Handle.endTangent );
		Assert.Null( last.Handle.startTangent );
		Assert.Equal( new Vector3( -1, 5, 0 ), last.Handle.endTangent.localPosition );
	}

	[Fact]
	public void BezierPointsEndAtTheEndPoint() {
		PlatformPoint p = Point( PlatformWithPoints( 1 ), 0 );
		p.GetHandle().Smoothness = 4;
		p.AddStartHandle( new Vector3( 0, 4, 0 ) );

		Vector3[] curve = p.GetBezierPoints( new Vector3( 8, 0, 0 ), new Vector3( 8, 4, 0 ) );

		Assert.Equal( 4, curve.Length );
		// The asserts match a cubic Bezier from the origin through (0,4,0) and (8,4,0) to (8,0,0),
		// sampled at t = 1/4, 2/4, 3/4 and 1. At t = 1/2 the weights 1/8, 3/8, 3/8, 1/8 give
		// (4,3,0).
		Assert.Equal( new Vector3( 4, 3, 0 ), curve[1] );
		Assert.Equal( new Vector3( 8, 0, 0 ), curve[3] );
	}

	[Fact]
	public void RootTransformIsTheNearestPlatformAboveThePoint() {
		PlatformBuilder pb = PlatformWithPoints( 1 );
		GameObject level = new GameObject( "Level" );
		pb.transform.parent = level.transform;

		Assert.Same( pb.transform, Point( pb, 0 ).GetRootTransform() );
	}
}
