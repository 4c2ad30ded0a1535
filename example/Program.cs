/*
 * Runs one platform through the steps the engine and an editor user would take, printing what each
 * step leaves behind: Start, adding and shaping points, a scene repaint, mesh builds, material
 * assignment, hiding and showing points, vertex editing, and destruction. Each step reads state
 * that earlier steps left on the PlatformBuilder and its components, so the order of the calls
 * matters.
 */
using System;
using System.Linq;
using UnityEngine;

// Does the engine's and the editor user's part on one platform, printing what comes back.
class Program {
	static void Main() {
		// The engine creates the component and sends it Start.
		GameObject go = new GameObject( "Platform" );
		PlatformBuilder pb = go.AddComponent<PlatformBuilder>();
		go.SendMessage( "Start" );

		// The user adds points, drags the last one up, marks the middle one Bezier; the scene view repaints.
		pb.AddPoint();
		pb.AddPoint();
		pb.AddPoint().transform.position += Vector3.up * 2;
		pb.GetIndividualPoints()[1].GetComponent<PlatformPoint>().IsBezier = true;
		// The repaint comes before BuildMesh because, as EditorTests expects, a Bezier point gets
		// its tangent handles on a repaint.
		go.BroadcastMessage( "OnDrawGizmos" );
		PrintPoints( pb );

		pb.BuildMesh();
		PrintMesh( "built", pb );
		pb.includeFoliage = true;
		pb.BuildMesh();
		PrintMesh( "built with foliage", pb );

		pb.includeRenderer = true;
		pb.defaultMaterialObj = new Material { name = "Default" };
		pb.foliageMaterialObj = new Material { name = "Foliage" };
		// Without the dirty flags, UpdateRenderer leaves the slots as they are, which is empty
		// here, as RendererTests shows.
		pb.defaultMaterialDirty = true;
		pb.foliageMaterialDirty = true;
		pb.UpdateRenderer();
		Console.WriteLine( "materials: " + string.Join( " ", pb.mRenderer.sharedMaterials.Select( ( m, i ) => i + "=" + ( m ? m.name : "none" ) ) ) );

		pb.hidePoints = true;
		pb.UpdatePoints();
		Console.WriteLine( "hidden: " + pb.points.Count + " points stored, " + pb.GetIndividualPoints().Count + " point objects" );
		pb.hidePoints = false;
		pb.UpdatePoints();
		PrintPoints( pb );

		pb.modifyVectorPoints = true;
		pb.UpdateMeshModifier();
		Transform handles = pb.transform.FindChild( "Handles" );
		Console.WriteLine( "vertex editing on: " + handles.Cast<Transform>().Count() + " handles" );
		// Moving the first handle and updating again writes the move into vertex 0, as handle 1
		// does for vertex 1 in EditorTests.
		handles.Cast<Transform>().First().position += Vector3.back * 3;
		pb.UpdateMeshModifier();
		Console.WriteLine( "vertex 0 moved to " + pb.GetComponent<MeshFilter>().sharedMesh.vertices[0] );
		pb.modifyVectorPoints = false;
		pb.UpdateMeshModifier();
		Console.WriteLine( "vertex editing off: handles " + ( handles ? "kept" : "destroyed" ) );

		Mesh mesh = pb.GetComponent<MeshFilter>().sharedMesh;
		GameObject.DestroyImmediate( go );
		Console.WriteLine( "platform destroyed: mesh " + ( mesh ? "kept" : "destroyed" ) );
	}

	static void PrintPoints( PlatformBuilder pb ) {
		Console.WriteLine( pb.name + ": " + string.Join( " ", pb.GetIndividualPoints().Select( p => p.name + p.transform.position ) ) );
	}

	static void PrintMesh( string what, PlatformBuilder pb ) {
		Mesh mesh = pb.GetComponent<MeshFilter>().sharedMesh;
		Console.WriteLine( what + ": " + mesh.vertices.Length + " vertices, " + mesh.subMeshCount + " submeshes" );
	}
}
