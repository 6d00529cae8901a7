/*
 * Steers the object along waypointArray toward the current target and moves to the next waypoint
 * once within minDistance. MoveForward starts a run from the start position that ends past
 * endTargetIndex, records level data and loads PickupScene. MoveBackwards starts at a given
 * waypoint and walks down to index 0, then loads CheckinScene. One of these must set the direction
 * and range before Update does useful work.
 */
using UnityEngine;

public class FollowWaypoints : MonoBehaviour
{
	public float minDistance = 1.0f;
	public float velocity = 1.0f;
	public float turnRate = 0.10f;
	public GameObject[] waypointArray;
	int currentTarget;
	bool allWaypointsReached;
	bool isMovingBackwards;
	Vector3 startPosition;
	public static int endTargetIndex { get; private set; } 

	// Use this for initialization
	void Awake ()
	{	     
		startPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if (allWaypointsReached) {
						return;
				}
      
		// Requires currentTarget to be a valid index. An empty waypointArray throws here.
		float distance = Vector3.Distance (waypointArray [currentTarget].transform.position, transform.position);

		if (distance > minDistance) {
			Quaternion targetRotation = Quaternion.LookRotation (waypointArray [currentTarget].transform.position - transform.position, new Vector3 (0, 0, -1));
			// Turns a fixed fraction each frame, so the turn speed depends on the frame rate. The
			// object moves along its facing, not straight at the target, so its path can arc.
			transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, turnRate);
			transform.position += transform.forward * velocity * Time.deltaTime;
		} else {
			if (isMovingBackwards) {
				currentTarget--;
								
				if (currentTarget < 0) {
										currentTarget = 0;
										allWaypointsReached = true;
										Application.LoadLevel ( "CheckinScene" );
								}
			
			} else {
				currentTarget++;
				// With MoveForward(3), the object visits 0, 1, 2 and 3. Index 4 exceeds 3, so it
				// clamps to 3, and 3 goes to SetLevelData.
				if (currentTarget > endTargetIndex) {
										currentTarget = endTargetIndex;
										allWaypointsReached = true;
					LevelLoaderScript.instance.SetLevelData(currentTarget);
					Application.LoadLevel ( "PickupScene" );
								}
			}
		}
	}

	/// <summary>
	/// Leaves isMovingBackwards and endTargetIndex unchanged, so the run restarts in its previous
	/// direction.
	/// </summary>
	public void Reset ()
	{
		currentTarget = 0;
		allWaypointsReached = false;
		transform.position = startPosition;
	}

	public void MoveForward (int target)
	{
		transform.position = startPosition;
		endTargetIndex = target;
		currentTarget = 0;
		isMovingBackwards = false;
		allWaypointsReached = false;
	}

	public void MoveBackwards (int target)
	{
		// The object starts on the target waypoint, so the first frame at once counts it reached
		// and heads to target-1.
		transform.position = waypointArray [target].transform.position;
		currentTarget = target;		
		isMovingBackwards = true;
		allWaypointsReached = false;
	}
}
