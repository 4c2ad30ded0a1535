// Stand-in for Unity's engine: Mesh and the mesh components. Nothing is rendered; CombineMeshes
// really combines, and the normal, bounds and optimise steps compute nothing that src/ reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] vertexArray = new Vector3[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		// The getter returns a copy, as the engine's does.
		public Vector3[] vertices {
			get { return (Vector3[]) vertexArray.Clone(); }
			set { vertexArray = (Vector3[]) value.Clone(); }
		}

		public int[] triangles {
			get { return subMeshes.SelectMany( s => s ).ToArray(); }
			set { subMeshes = new List<int[]> { (int[]) value.Clone() }; }
		}

		public Vector2[] uv { get; set; } = new Vector2[0];

		public int subMeshCount {
			get { return subMeshes.Count; }
		}

		public void CombineMeshes( CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices ) {
			List<Vector3> verts = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int[]> subs = new List<int[]>();
			foreach ( CombineInstance ci in combine ) {
				Vector3[] v = ci.mesh.vertices;
				int offset = verts.Count;
				verts.AddRange( useMatrices ? v.Select( p => ci.transform.MultiplyPoint( p ) ) : v );
				uvs.AddRange( ci.mesh.uv );
				// Each instance adds all of its triangles, from every submesh, as one submesh,
				// unlike Unity, which takes only the submesh named by the instance's subMeshIndex.
				subs.Add( ci.mesh.triangles.Select( t => t + offset ).ToArray() );
			}
			vertexArray = verts.ToArray();
			uv = uvs.ToArray();
			subMeshes = mergeSubMeshes ? new List<int[]> { subs.SelectMany( s => s ).ToArray() } : subs;
		}

		public void RecalculateNormals() {
		}

		public void RecalculateBounds() {
		}

		public void Optimize() {
		}
	}

	public struct CombineInstance {
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Material : Object {
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
	}

	public class MeshCollider : Component {
		public Mesh sharedMesh;
	}

	public class MeshRenderer : Component {
		Material[] materials = new Material[0];

		/// <summary>
		/// This field starts false here, unlike Unity, where a newly added renderer is enabled.
		/// </summary>
		public bool enabled;

		public Material[] sharedMaterials {
			get { return (Material[]) materials.Clone(); }
			set { materials = (Material[]) value.Clone(); }
		}
	}
}
