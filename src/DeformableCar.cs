/*
 * Pushes the current world positions of deformed handle objects back into the shared mesh, then
 * refreshes bounds, normals and the MeshFilter.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeformableCar : MonoBehaviour 
{
	public bool editMode = false;
	public string meshName;
	public Mesh myMesh;
	public List<GameObject> vertices= new List<GameObject>();
	public float colliderSize = 1;
	
	public void ReformMesh()
	{
		Vector3[] tmpVertices = myMesh.vertices;
				
		foreach(GameObject _draggedPoint in vertices)
		{
			if(_draggedPoint!=null)
			{
				DeformableVertice _deformable = _draggedPoint.GetComponent<DeformableVertice>();
				
				if(_deformable.deformed)
				{
					Vector3 pointPos = _deformable.transform.position;
					
					foreach(int _index in _deformable.verticesIndex)
					{
						// Each handle's position is converted into its parent's local space, and
						// every mesh index it lists gets that same point, so duplicated vertices
						// stay joined.
						tmpVertices[_index] = (_deformable.gameObject.transform.parent.InverseTransformPoint(pointPos));
					}
				}
			}
		}
		
		myMesh.vertices = tmpVertices;
		myMesh.RecalculateBounds();
		myMesh.RecalculateNormals();
		gameObject.GetComponent<MeshFilter>().sharedMesh = myMesh;
	}
}
