/*
 * Each frame copies the connection's local rotation, with the X angle negated.
 */
using UnityEngine;

public class FakeWheels : MonoBehaviour 
{
	public Transform connection;
	
	void Update () 
	{
		transform.localEulerAngles = new Vector3( -connection.localEulerAngles.x, connection.localEulerAngles.y, connection.localEulerAngles.z);
	}
}
