/*
 * Draws a scene icon at this object, named StartHandle_ plus its ID.
 */
using UnityEngine;

public class BezierHelper : MonoBehaviour
{
	[HideInInspector]
	[SerializeField]
	public int ID;

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "StartHandle_" + ID);
	}
}
