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
}
