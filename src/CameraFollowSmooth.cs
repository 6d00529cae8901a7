using UnityEngine;

public class CameraFollowSmooth : MonoBehaviour 
{
	public Transform target;
	public Vector3 lookAtOffset = Vector3.zero;
	public Vector3 positionOffset = Vector3.zero;
	public float avoidHeight;							//exact height to avoid
	public float avoidRange;							//distance from exact 
	
	public UpdateTiming updateTiming = UpdateTiming.Late;
	public FollowMode followMode = FollowMode.OpenRotation;
	public float distanceFromTarget = 10.0f;
	public float hieghtFromTarget = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	void LateUpdate(){
		if(updateTiming == UpdateTiming.Late)
		{
			UpdatePositionAndRotation();
		}
	}
	void FixedUpdate()
	{
		if(updateTiming == UpdateTiming.Fixed)
		{
			UpdatePositionAndRotation();
		}
	}
	void UpdatePositionAndRotation(){
		Vector3 newCamPosition = Vector3.zero;
		
		if( ! target)
			return;
		
		
		//Calculate height for diving out und being tweaked
		float wantedHeight = target.position.y + hieghtFromTarget + positionOffset.y;

		//Manage wantedHeight relative to the avoid range
		if (avoidRange != 0f)
		if (wantedHeight >= avoidHeight - avoidRange  && wantedHeight <= avoidHeight + avoidRange)
		{
			//Okay, we may not be dynamic, but we are not in the middle, so we are either above or below
			if (wantedHeight > avoidHeight)
			{
				//Jump instantly - to steer clear of the avoid line
				wantedHeight = avoidHeight + avoidRange;
			}
			else
			{
				//Jump instantly - to steer clear of the avoid line
				wantedHeight = avoidHeight - avoidRange;
			}
		}

		//Set the horizontal rotation od camera
		if(followMode == FollowMode.OpenRotation)
		{
			float wantedRotationAngle = target.eulerAngles.y;
			
			//Smooth our rotation to wantedRotationAngle
			float currentRotationAngle = Mathf.LerpAngle(transform.eulerAngles.y, wantedRotationAngle, rotationDamping * Time.deltaTime);
			
			//Set it on the Quaternion
			Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
			
			//Set the camera position - to be readjusted further below
			newCamPosition = target.position - (currentRotation * Vector3.forward) * distanceFromTarget + positionOffset;
			
			newCamPosition.y = wantedHeight;
			// The height was set exactly and then lerped along with x and z, so height is damped
			// too.
			newCamPosition = Vector3.Lerp(transform.position, newCamPosition, rotationDamping * Time.deltaTime);
		}
		else if(followMode == FollowMode.BiasX)
		{
			//Don't use a derivative of target's rotation
			
			//Based only off of target position (overides z transform)
			float desiredZ = target.position.z - distanceFromTarget + positionOffset.z;
			// In BiasX the z distance is not smoothed and follows the target exactly.
			float currentZ = desiredZ;
			
			//Set camera x position based on object depth, to keep camera mostly always 'perpendicular' to it's binding plane.
			float desiredX = target.position.x + positionOffset.x;
			float currentX = Mathf.Lerp(transform.position.x, desiredX, rotationDamping * Time.deltaTime);
			
			newCamPosition = new Vector3(currentX, wantedHeight, currentZ);
		}
		else
		{
			//Don't use a derivative of target's rotation
			
			//Based only off of target position (overides z transform)
			float desiredZ = target.position.z + positionOffset.z;
			float currentZ = Mathf.Lerp(transform.position.z, desiredZ, rotationDamping * Time.deltaTime);
			
			//Set camera x position based on object depth, to keep camera mostly always 'perpendicular' to it's binding plane.
			float desiredX = target.position.x - distanceFromTarget + positionOffset.x;
			float currentX = Mathf.Lerp(transform.position.x, desiredX, rotationDamping * Time.deltaTime);
			
			newCamPosition = new Vector3(currentX, wantedHeight, currentZ);
		}
		
		
		//Set the location of camera relative to the target
		transform.position = newCamPosition;
		
		//Manage the height when inside the avoid range
		if (avoidRange != 0f)
		if (transform.position.y >= avoidHeight -avoidRange  &&  transform.position.y <= avoidHeight +avoidRange)
		{
			//Specifically manage the location of current height now that we have a postion.
			Vector3 v = transform.position;
			v.y = wantedHeight;
			transform.position = v;
		}
		
		//Look at the target
		Quaternion wantedLookRotation = Quaternion.LookRotation(target.position + lookAtOffset - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, wantedLookRotation, rotationDamping * Time.deltaTime);
	}
	
	public enum UpdateTiming
	{
		Fixed,
		Late
	}
	public enum FollowMode
	{
		OpenRotation,
		BiasX,
		BiasZ
	}
}
