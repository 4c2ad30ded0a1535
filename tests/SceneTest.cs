using UnityEngine;
using Xunit;

// The stand-in's scene is static, so tests run one at a time, each on an empty scene.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

public abstract class SceneTest {
	protected SceneTest() {
		foreach ( Object t in Object.FindObjectsOfType( typeof( Transform ) ) ) {
			Object.DestroyImmediate( ( (Transform) t ).root.gameObject );
		}
	}

	// A platform as the engine starts it: a GameObject with a PlatformBuilder, sent Start.
	protected static PlatformBuilder StartPlatform( string name = "Platform" ) {
		GameObject go = new GameObject( name );
		PlatformBuilder pb = go.AddComponent<PlatformBuilder>();
		go.SendMessage( "Start" );
		return pb;
	}

	protected static PlatformBuilder PlatformWithPoints( int count ) {
		PlatformBuilder pb = StartPlatform();
		for ( int i = 0; i < count; i++ ) {
			pb.AddPoint();
		}
		return pb;
	}

	// A platform with a MeshFilter but no mesh, whose points are stored as hidden data.
	protected static PlatformBuilder HiddenPlatform( string name, int count ) {
		GameObject go = new GameObject( name );
		go.AddComponent<MeshFilter>();
		PlatformBuilder pb = go.AddComponent<PlatformBuilder>();
		for ( int i = 0; i < count; i++ ) {
			pb.points.Add( new PlatformBuilder.Point( i, "Ground_" + i, Vector3.right * 5 * i, false, null ) );
		}
		pb.hidePoints = true;
		return pb;
	}

	protected static PlatformPoint Point( PlatformBuilder pb, int index ) {
		return pb.GetIndividualPoints()[index].GetComponent<PlatformPoint>();
	}
}
