using UnityEngine;

// script to make a GameObject wobble on the X, Y, or Z axis, back and forth between -rotationMagnitude and rotationMagnitude
public class Wobble : MonoBehaviour
{
	public Vector3 rotationMagnitude;		// e.g. 10, 20, 30 means we'll wobble X = -10 to 10; Y = -20 to 20, Z = -30 to 30, defaults to 0 for each 
	public Vector3 rotationRate;			// how fast to sin wave, default 0 => don't rotat on that axis
	
	void Update()
	{
		// Each axis is overwritten outright. A rate or magnitude of 0 pins that axis at 0, so any
		// authored rotation is lost.
		Vector3 rotation = transform.localEulerAngles;
		
		// use sin to adjust rotation
		rotation.x = rotationMagnitude.x * Mathf.Sin( Time.time * rotationRate.x );
		rotation.y = rotationMagnitude.y * Mathf.Sin( Time.time * rotationRate.y );
		rotation.z = rotationMagnitude.z * Mathf.Sin( Time.time * rotationRate.z );
		
		transform.localEulerAngles = rotation;
	}
}
