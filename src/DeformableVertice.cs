/*
 * On its first trigger contact, moves its listed vertices of the owner's DeformableCar mesh to its
 * own position minus difference, refreshes that mesh, turns off its BoxCollider and awards combo
 * points.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeformableVertice : MonoBehaviour {
	
	public GameObject owner;
	
	public bool deformed = false;
	public Vector3 startPos;
	public Vector3 endPos;
	public Vector3 difference;
	
	private bool done = false;
	
	public List<Vector3> vertices = new List<Vector3>();

	public List<int> verticesIndex = new List<int>();
	
	void OnTriggerEnter(Collider other) 
	{
		if(!done)
		{
			// Set first so only one contact ever deforms and scores.
			done = true;
		DeformableCar _deformableCar = owner.GetComponent<DeformableCar>();
		
		Vector3[] tmpVertices = _deformableCar.myMesh.vertices;
		
		Vector3 pointPos;
		
		pointPos = transform.position - difference;
		
		foreach(int _index in verticesIndex)
		{
				// Converted with the owner's transform, so the point lands in the mesh's local
				// space.
				tmpVertices[_index] = owner.transform.InverseTransformPoint(pointPos);
		}
		
		_deformableCar.myMesh.vertices = tmpVertices;
		_deformableCar.myMesh.RecalculateBounds();
		_deformableCar.myMesh.RecalculateNormals();
		_deformableCar.GetComponent<MeshFilter>().sharedMesh = _deformableCar.myMesh;
		GetComponent<BoxCollider>().enabled = false;
		ScoreManager.instance.GiveComboScore(GameManager.instance.DeformablePoints);
		}
	}
}
