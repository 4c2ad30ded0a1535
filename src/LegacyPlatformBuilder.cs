/*
 * Builds and maintains an extruded platform mesh from the PlatformPoint children of the owning
 * PlatformBuilder's object. The children, sorted by pointID, form a path, and bezier points that
 * have a successor insert curve samples into it. BuildMesh sweeps a rectangular cross-section of
 * builder.height by builder.depth along that path as strips plus two end caps, optionally adds a
 * foliage overhang, and combines them into one mesh shared by the MeshFilter and MeshCollider.
 * UpdatePoints moves the points between live child objects and the serialized builder.points list.
 * UpdateRenderer assigns materials by the submesh order BuildMesh combines in.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class LegacyPlatformBuilder
{	
	public PlatformBuilder builder;
	
	public Transform transform;

	/// <summary>
	/// Collects the GameObject of every active PlatformPoint component in the scene, across all
	/// platforms and not just this one's children.
	/// </summary>
	public static GameObject[] PointObjs
	{
		get
		{
			Object[] points = GameObject.FindObjectsOfType(typeof(PlatformPoint));
			GameObject[] newArray = new GameObject[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				newArray[i] = ((PlatformPoint)points[i]).gameObject;
			}

			return newArray;
		}
	}

	public virtual void Start()
	{
		// The transform is taken from the owning PlatformBuilder, so builder must be set before
		// Start runs.
		transform = builder.transform;

		// Name clashes are resolved before CheckMesh looks at this platform's own mesh.
		CheckForDuplication();
		CheckMesh();
	}

	/// <summary>
	/// Destroys only the mesh asset held by this object's MeshFilter; the filter component itself
	/// and any collider stay.
	/// </summary>
	public void DestroyMesh()
	{
		MeshFilter mf = transform.gameObject.GetComponent<MeshFilter>();
		if(mf != null) GameObject.DestroyImmediate(mf.sharedMesh);
	}

	/// <summary>
	/// Draws the path between consecutive sorted points. A segment whose start point is bezier gets
	/// white lines from each end to its tangent handle, plus the sampled curve. Any other segment
	/// gets a straight red line, and the handles between its two points are removed.
	/// </summary>
	public void DrawGizmos()
	{
		List<GameObject> points = GetIndividualPoints();

		if(points != null && points.Count > 0)
		{
			int totalSegments = points.Count - 1;

			for(int i = 0; i < totalSegments; i++)
			{
				PlatformPoint startPoint = points[i].GetComponent<PlatformPoint>();
				PlatformPoint endPoint = points[i + 1].GetComponent<PlatformPoint>();

				if(startPoint.IsBezier)
				{
					PlatformPoint.BezierHandle startHandle = startPoint.GetHandle();
					PlatformPoint.BezierHandle endHandle = endPoint.GetHandle();

					startPoint.AddStartHandle(Vector3.zero);
					endPoint.AddEndHandle(Vector3.zero);

					// The curve runs from this point's start tangent to the next point's end
					// tangent, so a bezier segment uses handles from both of its points.
					Vector3 startTangent = startHandle.startTangent.position;
					Vector3 endTangent = endHandle.endTangent.position;

					Gizmos.color = Color.white;
					Gizmos.DrawLine(points[i].transform.position, startTangent);
					Gizmos.DrawLine(points[i + 1].transform.position, endTangent);

					PlatformPoint.DrawBezier(startPoint.GetBezierPoints(endPoint.transform.position, endTangent));
				}
				else
				{
					Gizmos.color = Color.red;
					Gizmos.DrawLine(points[i].transform.position, points[i+1].transform.position);

					// Straight segments need no tangents, so any handles left on either end are
					// removed each time gizmos are drawn.
					startPoint.RemoveStartHandle();
					endPoint.RemoveEndHandle();
				}
			}
		}
	}
	
	/// <summary>
	/// Plain ascending integer comparison, e.g. SortPointIDs(2, 5) returns -1.
	/// </summary>
	public int SortPointIDs(int a, int b)
	{
		return a.CompareTo(b);
	}
	
	/// <summary>
	/// Returns the GameObjects of all PlatformPoint components on this transform and its children,
	/// sorted ascending by pointID so that list order is path order. With no such components the
	/// result is an empty list, not null.
	/// </summary>
	public List<GameObject> GetIndividualPoints()
	{
		Component[] components = transform.GetComponentsInChildren(typeof(PlatformPoint));
		GameObject[] points = new GameObject[components.Length];
		for(int i = 0; i < components.Length; i++)
		{
			points[i] = components[i].gameObject;
		}
		
		List<GameObject> newPoints = new List<GameObject>(points);
		newPoints.Sort(delegate (GameObject a, GameObject b) { return a.GetComponent<PlatformPoint>().pointID.CompareTo(b.GetComponent<PlatformPoint>().pointID); });
		
		return newPoints;
	}

	/// <summary>
	/// Appends a point to the end of the path and returns it. Example: if the last point has
	/// pointID 3 at (2, 0, 0), the new point gets pointID 4, sits at (7, 0, 0), 5 units along +x,
	/// and is named Ground_4 unless that child name is taken.
	/// </summary>
	public GameObject AddPoint()
	{
		List<GameObject> points = GetIndividualPoints();
		GameObject newPoint = null;
		
		if(points.Count == 0)	// If there are no points, create the first point
		{
			newPoint = PlatformPoint.CreatePoint(0, transform);
			newPoint.transform.position = transform.position;
			newPoint.name = GenerateNewChildName(0);

			// Only the very first point renames the platform, to the lowest free Platform_ name in
			// the scene.
			GenerateNewParentName(0);
		}
		else	// Create a point based on the last created one.
		{
			GameObject lastPoint = points[points.Count - 1];
			int lastID = lastPoint.GetComponent<PlatformPoint>().pointID;
			// The former last point now has a successor, so it may start a curve.
			lastPoint.GetComponent<PlatformPoint>().IsLast = false;
			
			newPoint = PlatformPoint.CreatePoint( lastID + 1, transform );
			newPoint.name = GenerateNewChildName(lastID + 1);

			newPoint.transform.position = lastPoint.transform.position + Vector3.right * 5.0f;
		}
		
		return newPoint;
	}
	
	/// <summary>
	/// Switches the points between two storage forms, chosen by builder.hidePoints. When hidden,
	/// each child point is saved into builder.points and its GameObject destroyed. When shown, the
	/// saved list is turned back into child objects and the list is cleared.
	/// </summary>
	public void UpdatePoints()
	{
		if(builder.hidePoints)
		{
			List<GameObject> points = GetIndividualPoints();
			List<GameObject> pointsToDestroy = new List<GameObject>();
			// Starts a fresh list; the points recorded are only those present as children at this
			// call.
			builder.points = new List<PlatformBuilder.Point>();
			
			foreach(GameObject point in points)
			{
				PlatformPoint plPoint = point.GetComponent<PlatformPoint>();

				PlatformPoint.BezierHandle handle = plPoint.GetHandle();

				// Local position is stored, so restored points are placed relative to the platform
				// wherever it then is.
				PlatformBuilder.Point newPoint = new PlatformBuilder.Point(plPoint.pointID, point.name, point.transform.localPosition, plPoint.IsBezier, handle);
				builder.points.Add(newPoint);

				pointsToDestroy.Add(point);
			}

			// Objects are destroyed only after every point has been recorded.
			foreach(GameObject point in pointsToDestroy)
				GameObject.DestroyImmediate(point);
		}
		else if(!builder.hidePoints)
		{
			// Tracks whether the previous point opened a curve, which decides which handles the
			// current point needs. Example with kinds bezier, bezier, plain: the first loads only
			// a start handle, the second loads end and start handles, and the third loads only an
			// end handle and resets the flag.
			bool lastPointWasBezier = false;

			foreach(PlatformBuilder.Point p in builder.points)
			{
				// builder.points must hold the saved list here; each entry is rebuilt as a child
				// with its stored ID, name and local position.
				GameObject point = PlatformPoint.CreatePoint(p.ID, transform);
				point.name = p.Name;
				point.transform.localPosition = p.Position;

				PlatformPoint plPoint = point.GetComponent<PlatformPoint>();
				plPoint.IsBezier = p.IsBezier;
				plPoint.Handle = p.Handle;
				plPoint.LoadHandles(false);

				if(plPoint.IsBezier)
				{
					if(lastPointWasBezier)
					{
						plPoint.LoadEndHandle();
						plPoint.LoadStartHandle();
					}
					else
					{
						plPoint.LoadStartHandle();
						lastPointWasBezier = true;
					}
				}
				else if(lastPointWasBezier)
				{
					plPoint.LoadEndHandle();
					lastPointWasBezier = false;
				}
			}

			// Clearing the list leaves the child objects as the only copy of the points until they
			// are hidden again.
			builder.points = null;
		}
	}

	/// <summary>
	/// Destroys the mesh assets referenced by the builder's MeshFilter and MeshCollider but keeps
	/// both components; BuildMesh with no points ends here.
	/// </summary>
	public void ClearMesh()
	{
		MeshFilter mf = builder.GetComponent<MeshFilter>();
		MeshCollider mc = builder.GetComponent<MeshCollider>();

		if(mf != null && mf.sharedMesh != null)
		{
			GameObject.DestroyImmediate(mf.sharedMesh);
		}
		if(mc != null)
		{
			GameObject.DestroyImmediate(mc.sharedMesh);
		}
	}

	/// <summary>
	/// Names the face a strip forms; BuildSubMesh uses it only to choose the plane its UVs are
	/// projected onto.
	/// </summary>
	public enum MeshType
	{
		top,
		bottom,
		back,
		front
	}

	/// <summary>
	/// Rebuilds the platform mesh from the current child points, or clears it when there are none.
	/// The path is the sorted world positions of the points, with bezier samples inserted after
	/// each bezier point that has a successor. Four strips and two caps are built around it in the
	/// platform's local space and combined as separate submeshes.
	/// </summary>
	public virtual void BuildMesh()
	{
		Vector3 originalPosition = Vector3.zero;
		// Captured before the transform is moved below, so all part vertices are converted using
		// the platform's real position.
		Matrix4x4 localSpaceTransform = transform.worldToLocalMatrix;		
		List<GameObject> points = GetIndividualPoints();

		if(points.Count > 0)
		{	
			points.Sort(delegate (GameObject a, GameObject b) { return a.GetComponent<PlatformPoint>().pointID.CompareTo(b.GetComponent<PlatformPoint>().pointID); });
			List<Vector3> pointsList = new List<Vector3>();

			foreach(GameObject g in points)
			{
				pointsList.Add(g.transform.position);
				PlatformPoint p = g.GetComponent<PlatformPoint>();
				// Refreshes IsFirst and IsLast, which the branch below reads.
				p.CheckForFirstOrLast();

				if(p.IsBezier)
				{
					// A last point has no successor to curve toward, so its start handle is
					// dropped and no samples are added.
					if(p.IsLast)
					{
						p.RemoveStartHandle();
					}
					else
					{
						// The successor is the next entry in the sorted list. Its own position is
						// appended when the loop reaches it, so the curve samples fall between the
						// two points in pointsList.
						PlatformPoint endPoint = points[points.IndexOf(g) + 1].GetComponent<PlatformPoint>();
						if(p.IsFirst)
						{
							p.RemoveEndHandle();
						}
						// Loads the successor's handles so its end tangent is available for the
						// curve.
						endPoint.LoadHandles(true);

						pointsList.AddRange(p.GetBezierPoints(endPoint.transform.position, endPoint.GetHandle().endTangent.position));					
					}
				}
			}

			// Cross-section offsets applied to every path point. With depth 2 and height 1 they
			// are (0, 0, 0), (0, 0, -2), (0, -1, 0) and (0, -1, -2): the top lies at the path's
			// height, and the body extends downward and toward -z.
			Vector3 bottomFrontRight = Vector3.zero;
			Vector3 backTopRight = Vector3.back * builder.depth;
			Vector3 frontBottomLeft = Vector3.down * builder.height;
			Vector3 frontTopRight = frontBottomLeft + backTopRight;

			Mesh[] foliageMeshes = null;

			// --- FRONT CAP ---
			Mesh frontCap = CreateEndCaps
			(
				localSpaceTransform, 
				pointsList[0],

				new Vector3[] {
					backTopRight,
					bottomFrontRight,
					frontTopRight,
					frontBottomLeft
				}, 

				true
			);

			// --- TOP MESH ---
			Mesh topMesh = BuildSubMesh
			(
				localSpaceTransform,
				pointsList, 
				backTopRight, 
				bottomFrontRight, 

				MeshType.top
			);

			// --- FRONT MESH ---
			Mesh frontMesh = BuildSubMesh
			(
				localSpaceTransform, 
				pointsList, 
				frontTopRight, 
				backTopRight, 

				MeshType.front
			);


			// --- BACK MESH ---
			Mesh backMesh = BuildSubMesh
			(
				localSpaceTransform, 
				pointsList, 
				bottomFrontRight, 
				frontBottomLeft,

				MeshType.back
			);

			// --- BOTTOM MESH ---
			Mesh bottomMesh = BuildSubMesh
			(
				localSpaceTransform, 
				pointsList, 
				frontBottomLeft, 
				frontTopRight,

				MeshType.bottom
			);

			// --- END CAP ---
			Mesh endCap = CreateEndCaps
			(
				localSpaceTransform, 

				pointsList[pointsList.Count - 1],

				new Vector3[] {
					backTopRight,
					bottomFrontRight,
					frontTopRight,
					frontBottomLeft
				}, 

				false
			);
			
			// Moving the platform to the origin removes the translation from worldToLocalMatrix,
			// so the already local vertices are not shifted a second time while rotation and scale
			// still apply. The position is restored after the combine entries are set.
			originalPosition = transform.position;
			transform.position = Vector3.zero;
			
			CombineInstance[] combine;
			// Six parts without foliage; with foliage, GenerateFoliageOverhang adds 13 more, for
			// 19.
			if(builder.includeFoliage)
				combine = new CombineInstance[19];
			else
				combine = new CombineInstance[6];

			// Entry order is submesh order in the result: front cap, top, front, back, bottom, end
			// cap, then foliage from index 6. UpdateRenderer assigns materials by these indices,
			// so changing the order here changes which faces get which material.
			combine[0].mesh = frontCap;
			combine[0].transform = transform.worldToLocalMatrix;
			
			combine[1].mesh = topMesh;
			combine[1].transform = transform.worldToLocalMatrix;
			
			combine[2].mesh = frontMesh;
			combine[2].transform = transform.worldToLocalMatrix;
			
			combine[3].mesh = backMesh;
			combine[3].transform = transform.worldToLocalMatrix;
			
			combine[4].mesh = bottomMesh;
			combine[4].transform = transform.worldToLocalMatrix;
			
			combine[5].mesh = endCap;
			combine[5].transform = transform.worldToLocalMatrix;

			if(builder.includeFoliage)
			{
				foliageMeshes = GenerateFoliageOverhang(transform, localSpaceTransform, pointsList, backTopRight, builder.foliageDepth, builder.foliageHeight, builder.height, builder.depth);

				for(int i = 0; i < foliageMeshes.Length; i++)
				{
					combine[i + 6].mesh = foliageMeshes[i];
					combine[i + 6].transform = transform.worldToLocalMatrix;
				}
			}

			transform.position = originalPosition;

			MeshFilter resultMF = transform.gameObject.GetComponent<MeshFilter>();
			// The old mesh asset is destroyed before a new one is assigned, so a rebuild leaves
			// one mesh per platform.
			if(resultMF != null) GameObject.DestroyImmediate(resultMF.sharedMesh); else resultMF = transform.gameObject.AddComponent<MeshFilter>();
			resultMF.sharedMesh = new Mesh();
			resultMF.sharedMesh.name = transform.name;
			// mergeSubMeshes is false, so each combine entry stays its own submesh for a separate
			// material; useMatrices is true, so each entry's transform is applied.
			resultMF.sharedMesh.CombineMeshes(combine, false, true);
			resultMF.sharedMesh.RecalculateNormals();
			resultMF.sharedMesh.RecalculateBounds();
			resultMF.sharedMesh.Optimize();

			MeshCollider resultMC = transform.gameObject.GetComponent<MeshCollider>();
			if(resultMC != null) GameObject.DestroyImmediate(resultMC.sharedMesh); else resultMC = transform.gameObject.AddComponent<MeshCollider>();
			// The collider uses the same mesh instance as the filter, so the recalculations below
			// act on that shared mesh again.
			resultMC.sharedMesh = resultMF.sharedMesh;
			resultMC.sharedMesh.RecalculateNormals();
			resultMC.sharedMesh.RecalculateBounds();
			resultMC.sharedMesh.Optimize();

			
			// The part meshes are temporary; their data now lives in the combined mesh.
			GameObject.DestroyImmediate(frontCap);
			GameObject.DestroyImmediate(topMesh);
			GameObject.DestroyImmediate(frontMesh);
			GameObject.DestroyImmediate(backMesh);
			GameObject.DestroyImmediate(bottomMesh);
			GameObject.DestroyImmediate(endCap);

			if(builder.includeFoliage)
			{
				foreach(Mesh m in foliageMeshes)
				{
					GameObject.DestroyImmediate(m);
				}
			}
		}
		else
		{
			ClearMesh();
		}
	}
	
	/// <summary>
	/// Sweeps a two-vertex edge, from the startPoint offset to the endPoint offset, along the path
	/// and joins consecutive edges into quads. N path points give 2N vertices and N - 1 quads of
	/// two triangles each; for N = 3 the indices are 0,1,2, 2,1,3, 2,3,4, 4,3,5. A path of one
	/// point yields vertices but no triangles, and an empty path fails on points[0].
	/// </summary>
	private static Mesh BuildSubMesh(Matrix4x4 localSpaceTransform, List<Vector3> points, Vector3 startPoint, Vector3 endPoint, LegacyPlatformBuilder.MeshType meshType)
	{
		Mesh mesh = new Mesh();
		Vector3[] vertices = new Vector3[points.Count * 2];
		Vector3 point = points[0];

		for(int i = 0; i < points.Count; i++)
		{
			point = points[i];
			
			// Offsets are added in world space, then the result is moved into the platform's local
			// space.
			Vector3 point1 = localSpaceTransform.MultiplyPoint(point + startPoint);
			Vector3 point2 = localSpaceTransform.MultiplyPoint(point + endPoint);
			
			vertices[i * 2] = point1;
			vertices[i * 2 + 1] = point2;
		}

		int[] triangles = new int[(points.Count - 1) * 2  * 3];

		for(int i = 0; i < triangles.Length /6; i++)
		{
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = i * 2 + 2;
			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = i * 2 + 3;
		}

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		Vector3[] meshVertices = mesh.vertices;
		int meshSize = meshVertices.Length;
		Vector2[] uv = new Vector2[meshSize];

		// UVs are the local vertex positions projected onto a plane: x/y for vertical faces and
		// x/z for horizontal ones. The texture therefore tiles once per unit regardless of strip
		// length.
		if(meshType == LegacyPlatformBuilder.MeshType.front || meshType == LegacyPlatformBuilder.MeshType.back)
			for (int i = 0; i < meshSize; i++)
				uv[i] = new Vector2(meshVertices[i].x, meshVertices[i].y);
		else
			for (int i = 0; i < meshSize; i++)
				uv[i] = new Vector2 (meshVertices[i].x, meshVertices[i].z);

		mesh.uv = uv;
		
		return mesh;
	}
	
	/// <summary>
	/// Builds a cap quad at one end of the path from four cross-section offsets around
	/// currentPoint. With four offsets the triangle array has nine entries and the loop runs once,
	/// writing two triangles over vertices 0 to 3. The start cap uses 3,1,2 and 2,1,0; the end cap
	/// uses 0,1,2 and 2,1,3. The reversed winding makes the two caps face opposite ways.
	/// </summary>
	private static Mesh CreateEndCaps(Matrix4x4 localSpaceTransform, Vector3 currentPoint, Vector3[] points, bool isStart)
	{
		Mesh mesh = new Mesh();

		Vector3[] vertices = new Vector3[points.Length * 2];

		for(int i = 0; i < points.Length; i++)
		{
			vertices[i] = localSpaceTransform.MultiplyPoint(currentPoint + points[i]);
		}

		int[] triangles = new int[(points.Length - 1) * 3];
		
		if(isStart)
		{
			for(int i = triangles.Length / 6; i > 0; i--)
			{
				triangles[(i-1) * 6] = (i-1) * 2 + 3;
				triangles[(i-1) * 6 + 1] = (i-1) * 2 + 1;
				triangles[(i-1) * 6 + 2] = (i-1) * 2 + 2;
				triangles[(i-1) * 6 + 3] = (i-1) * 2 + 2;
				triangles[(i-1) * 6 + 4] = (i-1) * 2 + 1;
				triangles[(i-1) * 6 + 5] = (i-1) * 2;
			}
		}
		else
		{
			for(int i = 0; i < triangles.Length / 6; i++)
			{
				triangles[i * 6] = i * 2;
				triangles[i * 6 + 1] = i * 2 + 1;
				triangles[i * 6 + 2] = i * 2 + 2;
				triangles[i * 6 + 3] = i * 2 + 2;
				triangles[i * 6 + 4] = i * 2 + 1;
				triangles[i * 6 + 5] = i * 2 + 3;
			}
		}

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		Vector3[] meshVertices = mesh.vertices;
		int meshSize = meshVertices.Length;
		Vector2[] uv = new Vector2[meshSize];

		// Caps face along x, so UVs come from the local y and z coordinates.
		for (int i = 0; i < meshSize; i++)
			uv[i] = new Vector2 (meshVertices[i].y, meshVertices[i].z);

		mesh.uv = uv;

		
		return mesh;
	}

	#region Foliage Related Functions

	#region Mesh Generation

	/// <summary>
	/// Builds 13 meshes forming a slab along the top back edge of the platform: four side pieces
	/// before the first point, a start cap, top, front and bottom strips along the path, an end
	/// cap, and four side pieces after the last point. Example with depth 2, foliageDepth 0.5 and
	/// foliageHeight 0.3: rootPoint is (0, 0, -2), backUpperRightOffset (0, 0, -2.5),
	/// frontUpperRight (0, -0.3, -2.5) and frontUpperLeft (0, -0.3, -2).
	/// </summary>
	private static Mesh[] GenerateFoliageOverhang(Transform parent, Matrix4x4 localSpaceTransform, List<Vector3> points, Vector3 rootPoint, float foliageDepth, float foliageHeight, float height, float depth)
	{
		List<Mesh> foliageMeshes = new List<Mesh>();

		Vector3 backUpperRightOffset = rootPoint + Vector3.back * foliageDepth;
		Vector3 frontUpperRight = backUpperRightOffset + Vector3.down * foliageHeight;
		Vector3 frontUpperLeft = rootPoint + Vector3.down * foliageHeight;

		// The caps sit foliageDepth beyond each path end along x, while the main strips still run
		// only between the first and last path points; the side pieces cover those extensions.
		Vector3 startPoint = points[0] + Vector3.left * foliageDepth;
		Vector3 endPoint = points[points.Count - 1] + Vector3.right * foliageDepth;

		Mesh[] startSideFoliage = BuildSideFoliage(localSpaceTransform, startPoint, points[0], rootPoint, frontUpperRight, backUpperRightOffset, height, depth, foliageHeight, foliageDepth);

		Mesh frontCap = CreateEndCaps
		(
			localSpaceTransform, 
			startPoint,

			new Vector3[] {
				backUpperRightOffset,
				rootPoint + Vector3.forward * depth,
				frontUpperRight,
				frontUpperLeft + Vector3.forward * depth
			}, 

			true
		);

		// --- TOP MESH ---
		Mesh topMesh = BuildSubMesh
		(
			localSpaceTransform,
			points, 
			backUpperRightOffset, 
			rootPoint, 

			MeshType.top
		);

		// --- FRONT MESH ---
		Mesh frontMesh = BuildSubMesh
		(
			localSpaceTransform, 
			points, 
			frontUpperRight, 
			backUpperRightOffset,

			MeshType.front
		);

		// --- BOTTOM MESH ---
		Mesh bottomMesh = BuildSubMesh
		(
			localSpaceTransform, 
			points, 
			frontUpperLeft, 
			frontUpperRight,

			MeshType.bottom
		);

		Mesh endCap = CreateEndCaps
		(
			localSpaceTransform, 
			endPoint,

			new Vector3[] {
				backUpperRightOffset,
				rootPoint + Vector3.forward * depth,
				frontUpperRight,
				frontUpperLeft + Vector3.forward * depth
			}, 

			false
		);

		Mesh[] endSideFoliage = BuildSideFoliage(localSpaceTransform, points[points.Count-1], endPoint, rootPoint, frontUpperRight, backUpperRightOffset, height, depth, foliageHeight, foliageDepth);

		// Order matters: BuildMesh places these at combine indices 6 to 18.
		foliageMeshes.AddRange(startSideFoliage);
		foliageMeshes.Add(frontCap);
		foliageMeshes.Add(topMesh);
		foliageMeshes.Add(frontMesh);
		foliageMeshes.Add(bottomMesh);
		foliageMeshes.Add(endCap);
		foliageMeshes.AddRange(endSideFoliage);

		return foliageMeshes.ToArray();
	}

	/// <summary>
	/// Builds four one-quad strips between point1 and point2, each pair shifted by a different
	/// offset, over the overhang's extension past a path end. Two use front UV projection and two
	/// use bottom projection.
	/// </summary>
	private static Mesh[] BuildSideFoliage(Matrix4x4 localSpaceTransform, Vector3 point1, Vector3 point2, Vector3 rootPoint, Vector3 frontLower, Vector3 frontUpper, float height, float depth, float foliageHeight, float foliageDepth)
	{
		Mesh[] generatedMeshes = new Mesh[4];
		List<Vector3> points = new List<Vector3>();
		points.Add(point1);
		points.Add(point2);
		
		generatedMeshes[0] = BuildSubMesh(localSpaceTransform, points, frontLower, frontUpper, MeshType.front);

		points.Clear();
		points.Add(point1 + Vector3.forward * depth);
		points.Add(point2 + Vector3.forward * depth);


		generatedMeshes[1] = BuildSubMesh(localSpaceTransform, points, frontUpper + Vector3.back * depth, rootPoint, MeshType.bottom);

		points.Clear();
		points.Add(point1 + Vector3.down * foliageHeight);
		points.Add(point2 + Vector3.down * foliageHeight);


		generatedMeshes[2] = BuildSubMesh(localSpaceTransform, points, frontUpper + Vector3.forward * (depth + foliageDepth), rootPoint + Vector3.back * foliageDepth, MeshType.bottom);

		points.Clear();
		points.Add(point1 + Vector3.forward * (depth + foliageDepth));
		points.Add(point2 + Vector3.forward * (depth + foliageDepth));


		generatedMeshes[3] = BuildSubMesh(localSpaceTransform, points, frontUpper, frontLower, MeshType.front);
			
		return generatedMeshes;
	}

	#endregion

	#endregion

	/// <summary>
	/// Assigns one material slot per submesh, 6 or 19, only when includeRenderer is set and a
	/// MeshFilter exists. With foliage, slot 1 (the top) and slots 6 onward take the foliage
	/// material and the rest take the default material. A slot takes the new material only if it is
	/// set and its dirty flag or includeFoliageDirty is set; otherwise it keeps its current
	/// material at that index, or null. Without foliage and with nothing dirty, the list stays
	/// empty and the existing materials are kept.
	/// </summary>
	public void UpdateRenderer()
	{
		if(builder.includeRenderer && builder.GetComponent<MeshFilter>() != null)
		{ 
			builder.mRenderer = builder.GetComponent<MeshRenderer>();

			if(builder.mRenderer == null)
				builder.mRenderer = builder.gameObject.AddComponent<MeshRenderer>();

			builder.mRenderer.enabled = true;
			int size = 6;

			if(builder.includeFoliage)
				size = 19;

			List<Material> materials = new List<Material>(size);
			
			Material foliageMat = builder.foliageMaterialObj as Material;
			Material defaultMat = builder.defaultMaterialObj as Material;
			
			bool addFoliage = builder.includeFoliage;
			
			for(int i = 0; i < size; i++)
			{
				if(addFoliage) {
					if(i == 1 || i >=6) {
						if(foliageMat != null && (builder.foliageMaterialDirty || builder.includeFoliageDirty))
								materials.Add(foliageMat);
						else if(i< builder.mRenderer.sharedMaterials.Length) 
								materials.Add(builder.mRenderer.sharedMaterials[i]);
						else materials.Add(null);

					} else {
						if(defaultMat != null && (builder.defaultMaterialDirty || builder.includeFoliageDirty))
								materials.Add(defaultMat);
						else if(i < builder.mRenderer.sharedMaterials.Length) 
								materials.Add(builder.mRenderer.sharedMaterials[i]);
						else materials.Add(null);
					}
				} else if(builder.defaultMaterialDirty || builder.includeFoliageDirty) {
					if(defaultMat != null && (builder.defaultMaterialDirty || builder.includeFoliageDirty))
							materials.Add(defaultMat);
					else if(i < builder.mRenderer.sharedMaterials.Length) 
							materials.Add(builder.mRenderer.sharedMaterials[i]);
					else materials.Add(null);
				}
			}
			
			if(materials.Count > 0) {
				builder.mRenderer.sharedMaterials = materials.ToArray();
			} else if(builder.mRenderer.sharedMaterials.Length < 6) {
					if(builder.includeFoliage)
						builder.mRenderer.sharedMaterials = new Material[7];
					else
						builder.mRenderer.sharedMaterials = new Material[6];
			}
			
			// All dirty flags are cleared, so unchanged materials are left alone on the next call.
			builder.updateRenderer = false;
			builder.defaultMaterialDirty = false;
			builder.foliageMaterialDirty = false;
			builder.includeFoliageDirty = false;
		}
		else
		{
			Debug.LogWarning ("You must first add points (one button above)");
		}
	}

	/// <summary>
	/// Recursively finds the lowest free name Platform_id among active scene objects, starting from
	/// id. Example: if Platform_0 and Platform_1 exist, calling with 0 names this platform
	/// Platform_2.
	/// </summary>
	public void GenerateNewParentName(int id)
	{
		if(GameObject.Find("Platform_" + id))
		{
			GenerateNewParentName(id + 1);
		}
		else
		{
			transform.name = "Platform_" + id;
		}
	}

	/// <summary>
	/// Same search as GenerateNewParentName, but among this platform's children, and it returns the
	/// name instead of applying it; e.g. Ground_2 when Ground_0 and Ground_1 exist.
	/// </summary>
	public string GenerateNewChildName(int id)
	{
		if(transform.FindChild("Ground_" + id))
		{
			return GenerateNewChildName(id + 1);
		}
		else return "Ground_" + id;
	}

	/// <summary>
	/// Finds every PlatformBuilder in the scene whose object has this platform's name. If there are
	/// two or more, each is rebuilt from its own points, and all but this one are renamed to a free
	/// Platform_ name.
	/// </summary>
	public void CheckForDuplication()
	{
		Object[] foundObjects = GameObject.FindObjectsOfType(typeof(PlatformBuilder));
		PlatformBuilder[] platforms = new PlatformBuilder[foundObjects.Length];
		for(int i = 0; i < foundObjects.Length; i++)
		{
			platforms[i] = (PlatformBuilder)foundObjects[i];
		}
		
		List<PlatformBuilder> objectsWithSameName = new List<PlatformBuilder>();

		bool firstPlatformFound = false;
		bool duplicateNameFound = false;
		
		foreach(PlatformBuilder p in platforms)
		{
			if(transform.name == p.transform.name)
			{
				if(firstPlatformFound)
				{
					duplicateNameFound = true;
				}
				
				objectsWithSameName.Add(p);
				firstPlatformFound = true;
			}
		}
		
		if(duplicateNameFound)
		{
			List<PlatformBuilder> hidden = new List<PlatformBuilder>();
			
			// BuildMesh reads child point objects, so hidden platforms are first turned back into
			// children; they are recorded so they can be hidden again.
			for(int i = 0; i < objectsWithSameName.Count; i++)
			{
				if(objectsWithSameName[i].hidePoints)
				{
					objectsWithSameName[i].hidePoints = false;
					objectsWithSameName[i].UpdatePoints();
					
					hidden.Add(objectsWithSameName[i]);
				}
			}

			for(int i = 0; i < objectsWithSameName.Count; i++)
			{
				objectsWithSameName[i].ClearMesh();
				objectsWithSameName[i].BuildMesh();
				objectsWithSameName[i].UpdateRenderer();

				
				// This platform keeps its name; only the others are renamed.
				if(transform != objectsWithSameName[i].transform)
					objectsWithSameName[i].GenerateNewParentName(0);
			}
			
			// Restores the hidden state after the rebuild.
			for(int i = 0; i < objectsWithSameName.Count; i++)
			{
				if(hidden.Contains(objectsWithSameName[i]))
				{
					objectsWithSameName[i].hidePoints = true;
					objectsWithSameName[i].UpdatePoints();
				}
			}
		}
	}

	/// <summary>
	/// Recovers a platform whose MeshFilter has lost its mesh while at least two points are saved:
	/// the points are shown, the mesh is rebuilt from them, and the points are hidden again.
	/// </summary>
	private void CheckMesh()
	{
		MeshFilter mf = builder.gameObject.GetComponent<MeshFilter>();

		if(mf != null && mf.sharedMesh == null && builder.points != null && builder.points.Count > 1)
		{
			builder.hidePoints = false;
			UpdatePoints();
			BuildMesh();

			builder.hidePoints = true;
			UpdatePoints();
		}
	}
}
