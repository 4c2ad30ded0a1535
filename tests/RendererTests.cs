/*
 * Checks which material UpdateRenderer puts in each submesh slot, that it clears the dirty flags,
 * and when it adds no renderer at all.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RendererTests : SceneTest {
	readonly Material stone = new Material { name = "Stone" }, grass = new Material { name = "Grass" };

	PlatformBuilder BuiltPlatform( bool foliage ) {
		PlatformBuilder pb = PlatformWithPoints( 2 );
		pb.includeFoliage = foliage;
		pb.BuildMesh();
		pb.includeRenderer = true;
		pb.defaultMaterialObj = stone;
		pb.foliageMaterialObj = grass;
		pb.defaultMaterialDirty = true;
		pb.foliageMaterialDirty = true;
		return pb;
	}

	static string[] Slots( PlatformBuilder pb ) {
		return pb.GetComponent<MeshRenderer>().sharedMaterials.Select( m => m ? m.name : null ).ToArray();
	}

	[Fact]
	public void DefaultMaterialGoesOnTheSixSolidSubmeshes() {
		PlatformBuilder pb = BuiltPlatform( false );

		pb.UpdateRenderer();

		Assert.Equal( Enumerable.Repeat( "Stone", 6 ), Slots( pb ) );
		Assert.True( pb.mRenderer.enabled );
		// A completed update clears every dirty flag and updateRenderer.
		Assert.False( pb.defaultMaterialDirty || pb.foliageMaterialDirty || pb.includeFoliageDirty || pb.updateRenderer );
	}

	[Fact]
	public void FoliageMaterialGoesOnTheTopAndTheOverhang() {
		PlatformBuilder pb = BuiltPlatform( true );

		pb.UpdateRenderer();

		// With foliage there are 19 slots: Grass in slot 1 and in slots 6 to 18, Stone in the
		// rest.
		string[] expected = Enumerable.Range( 0, 19 ).Select( i => i == 1 || i >= 6 ? "Grass" : "Stone" ).ToArray();
		Assert.Equal( expected, Slots( pb ) );
	}

	[Fact]
	public void WithoutDirtyFlagsSlotsKeepTheirMaterials() {
		PlatformBuilder pb = BuiltPlatform( true );
		pb.defaultMaterialDirty = false;
		pb.UpdateRenderer();
		// With the default material not dirty, slot 0 stays empty (null), while slot 1 gets Grass.
		Assert.Equal( new string[] { null, "Grass" }, Slots( pb ).Take( 2 ) );

		pb.foliageMaterialObj = stone;
		pb.defaultMaterialDirty = true;
		pb.UpdateRenderer();
		// foliageMaterialDirty was not set again, so slot 1 keeps Grass even though
		// foliageMaterialObj is now Stone.
		Assert.Equal( new[] { "Stone", "Grass" }, Slots( pb ).Take( 2 ) );
	}

	[Fact]
	public void NoRendererWithoutIncludeRendererOrMeshFilter() {
		PlatformBuilder built = BuiltPlatform( false );
		built.includeRenderer = false;
		PlatformBuilder bare = StartPlatform( "Bare" );
		bare.includeRenderer = true;

		built.UpdateRenderer();
		bare.UpdateRenderer();

		Assert.Null( built.GetComponent<MeshRenderer>() );
		Assert.Null( bare.GetComponent<MeshRenderer>() );
		// A skipped update leaves the dirty flag set, so the materials still apply on a later
		// update.
		Assert.True( built.defaultMaterialDirty );
	}
}
