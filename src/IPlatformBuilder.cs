/*
 * Contract for the platform object that PlatformBuilder forwards its work to. It owns the
 * generated mesh, its vertex array and the handles transform, and builds, clears, destroys and
 * draws them.
 */
using UnityEngine;

public interface IPlatformBuilder
{
	Mesh platformMesh { get; set; }
	Vector3[] verts { get; set; }
	Transform handles { get; set; }

	void Start ();
	void Update ();
	void BuildMesh ();
	void ClearMesh ();
	void DestroyMesh ();
	void DrawGizmos ();
	System.Collections.Generic.List<UnityEngine.GameObject> GetIndividualPoints ();
	UnityEngine.GameObject AddPoint ();
	void UpdatePoints ();
	void UpdateRenderer ();
	void GenerateNewParentName(int id);
	string GenerateNewChildName(int id);
	void ModifyVectorPoints( bool enable );
}
