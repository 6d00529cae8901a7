using UnityEngine;

public class CameraHelper : MonoBehaviour
{	
	//Return the distance from the target that a camera needs to be in order to
	//fit the target length horizontally in it's view.
	public static float GetDistanceToFitLength (float fov, float length)
	{
		float aspect = ((float)Screen.width / Screen.height) * 1f;//1f == adjust aspect ratio for account for resolution
		float halfVerticalFov = fov / 2;
		// Distance at which the field of view spans length: half the length divided by the tangent
		// of half the angle; dividing by aspect then fits it horizontally.
		float d =  length / 2 / Mathf.Tan (halfVerticalFov * Mathf.Deg2Rad) ;
		return d / aspect;
	}
}
