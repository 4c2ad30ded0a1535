/*
 * Wraps LegacyPlatformBuilder so that Start and BuildMesh run the inherited code only when
 * useLegacyCode is set, and adds vertex editing. ModifyVectorPoints(true) reads the mesh vertices
 * and creates a Handles child holding one empty object at each vertex's world position;
 * ModifyVectorPoints(false) destroys them.
 */
using UnityEngine;

public class Platform : LegacyPlatformBuilder, IPlatformBuilder
{
	private Mesh _platformMesh;
	public bool useLegacyCode;

	public Vector3[] verts { get; set; }
	public Transform handles { get; set; }
	public Mesh platformMesh
	{
		// Lazily reads the MeshFilter's shared mesh on first access and caches it until
		// reassigned.
		get { if(_platformMesh == null) _platformMesh = transform.GetComponent<MeshFilter>().sharedMesh; return _platformMesh; }
		set { _platformMesh = value; }
	}

	/// <summary>
	/// Sets both transform and builder from the same PlatformBuilder, which the inherited methods
	/// require.
	/// </summary>
	public Platform(PlatformBuilder p, bool useLegacy)
	{
		transform = p.transform;
		builder = p;
		useLegacyCode = useLegacy;
	}

	public override void Start()
	{
		if(useLegacyCode)
		{
			base.Start();
		}
	}

	public void Update()
	{
	}

	public override void BuildMesh()
	{
		if(useLegacyCode)
		{
			base.BuildMesh();
		}
	}

	public void ModifyVectorPoints(bool enable)
	{
		if(enable)
		{
			if(useLegacyCode)
			{
				platformMesh = transform.GetComponent<MeshFilter>().sharedMesh;
			}

			verts = platformMesh.vertices;

			GameObject tempHandles = new GameObject("Handles");
			tempHandles.transform.position = transform.position;
			tempHandles.transform.parent = transform;
			handles = tempHandles.transform;

			foreach(Vector3 v in verts)
			{
				Vector3 worldVert = transform.TransformPoint(v);
				GameObject handle = new GameObject("handle");
				handle.transform.position = worldVert;
				handle.transform.parent = tempHandles.transform;
			}
		}
		else
		{
			if(handles != null)
			{
				foreach(Transform t in handles)
				{
					Object.DestroyImmediate(t.gameObject);
				}

				Object.DestroyImmediate(handles.gameObject);
			}
		}
	}
}
