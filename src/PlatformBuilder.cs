/*
 * A MonoBehaviour that also runs in edit mode and hands almost all of its work to an
 * IPlatformBuilder, which it creates on first use from this component and its isLegacy flag. Unity
 * callbacks and the public methods forward to that object, so this class mostly holds serialized
 * settings. Its own logic is vertex editing: UpdateMeshModifier passes each change of
 * modifyVectorPoints to the platform once, and while editing is on it copies handle positions into
 * the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class PlatformBuilder : MonoBehaviour {

	#region Variables

	//New Logic
	[SerializeField]
	[HideInInspector]
	IPlatformBuilder _platform = null;
	/// <summary>
	/// The platform is created on first access, so callers never get null, and the stored instance
	/// is reused after that.
	/// </summary>
	public IPlatformBuilder platform {
		get {
			if (_platform == null) _platform = new Platform (this, isLegacy);
			return _platform;
		}
	}
	[HideInInspector]
	[SerializeField]
	bool isLegacy = true;

	[SerializeField]
	[HideInInspector]
	public float foliageHeight = 3;
	[SerializeField]
	[HideInInspector]
	public float foliageDepth = 1;
	[HideInInspector]
	[SerializeField]
	public float height = 5;
	[HideInInspector]
	[SerializeField]
	UnityEngine.Object _foliageMaterialObj = null;
	[SerializeField]
	[HideInInspector]
	UnityEngine.Object _defaultMaterialObj = null;
	[SerializeField]
	[HideInInspector]
	public float depth = 2;

	[SerializeField]
	[HideInInspector]
	bool _includeFoliage = false;
	[HideInInspector]
	[SerializeField]
	public bool includeFoliageDirty = false;
	[HideInInspector]
	[SerializeField]
	public bool includeFoliage = false;

	[SerializeField]
	[HideInInspector]
	public MeshRenderer mRenderer;
	[SerializeField]
	[HideInInspector]
	public UnityEngine.Object foliageMaterialObj = null;
	[SerializeField]
	[HideInInspector]
	public bool foliageMaterialDirty = false;
	[HideInInspector]
	[SerializeField]
	public bool rendererChanged = false;

	[SerializeField]
	[HideInInspector]
	public bool updateRenderer = false;
	[HideInInspector]
	[SerializeField]
	public bool includeRenderer = false;
	[HideInInspector]
	[SerializeField]
	public UnityEngine.Object defaultMaterialObj = null;
	[SerializeField]
	[HideInInspector]
	public bool defaultMaterialDirty = false;

	[HideInInspector]
	[SerializeField]
	public bool hidePoints = false;
	[SerializeField]
	[HideInInspector]
	public bool hidePointsDirty = false;
	[SerializeField]
	[HideInInspector]
	public bool modifyVectorPoints = false;
	[HideInInspector]
	[SerializeField]
	bool modifyVectorPointsDirty = false;

	[SerializeField]
	[HideInInspector]
	public List<Point> points = new List<Point> ();

	/// <summary>
	/// Reads a static array on LegacyPlatformBuilder, so every builder sees the same value.
	/// </summary>
	public static GameObject[] PointObjs {
		get {
			return LegacyPlatformBuilder.PointObjs;
		}
	}

	[System.Serializable]
	public class Point {
		public int ID;
		public string Name;
		public Vector3 Position;
		public bool IsBezier;
		public PlatformPoint.BezierHandle Handle;

		public Point( int id, string name, Vector3 position, bool isBezier, PlatformPoint.BezierHandle handle ) {
			this.ID = id;
			this.Position = position;
			this.Name = name;
			this.IsBezier = isBezier;
			this.Handle = handle;
		}
	}
	#endregion
	// Use this for initialization
	void Start () {
		platform.Start ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void UpdateMeshModifier(){
		// modifyVectorPointsDirty holds the last value passed to the platform, so
		// ModifyVectorPoints runs once per toggle. Switching from false to true calls it with true
		// and stores true, and later calls skip it.
		if ( modifyVectorPoints != modifyVectorPointsDirty ) {
			platform.ModifyVectorPoints (modifyVectorPoints);
			modifyVectorPointsDirty = modifyVectorPoints;
		}
		// While editing is on, every call pushes the current handle positions into the mesh.
		if ( modifyVectorPoints ) {
			UpdateModifyVectorPoints ();
		}
	}

	/// <summary>
	/// Because the class runs in edit mode, this also releases the mesh when the component is
	/// removed in the editor.
	/// </summary>
	void OnDestroy() {
		platform.DestroyMesh ();
	}

	void OnDrawGizmos() {
		platform.DrawGizmos ();
	}

	public List<GameObject> GetIndividualPoints(){
		return platform.GetIndividualPoints ();
	}

	public GameObject AddPoint(){
		return platform.AddPoint ();
	}

	public void UpdatePoints(){
		platform.UpdatePoints ();
	}

	public void ClearMesh(){
		platform.ClearMesh ();
	}

	public void BuildMesh(){
		platform.BuildMesh ();
	}

	public void UpdateRenderer(){
		platform.UpdateRenderer ();
	}

	public void GenerateNewParentName(int id){
		platform.GenerateNewParentName (id);
	}
	public string GenerateNewChildName(int id) {
		return platform.GenerateNewChildName (id);
	}

	public void UpdateModifyVectorPoints(){
		int i = 0;
		if ( platform.handles == null ) {
			// With no handles container, vertex editing is switched off instead of failing; one left
			// from before the wrapper was recreated is picked up, so switching off destroys it.
			platform.handles = transform.FindChild ("Handles");
			modifyVectorPoints = false;
		}
		else {
			// Children are read in hierarchy order and written to verts at the same index. Handle
			// i must therefore belong to vertex i, and there can be no more handles than vertices.
			foreach( Transform t in platform.handles ) {
				platform.verts [i] = t.localPosition;
				i++;
			}
			
			Debug.Log (platform.platformMesh.vertices.Length == platform.verts.Length);
			
			// The mesh is replaced only when the vertex counts agree. Bounds and normals are then
			// recomputed so that culling and shading follow the moved vertices.
			if ( platform.platformMesh.vertices.Length == platform.verts.Length ) {
				platform.platformMesh.vertices = platform.verts;
				platform.platformMesh.RecalculateBounds ();
				platform.platformMesh.RecalculateNormals ();
			}
		}
	}
}
