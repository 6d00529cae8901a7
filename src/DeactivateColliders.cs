/*
 * Deactivates colliding objects and logs each one: any object when targetNames is empty, otherwise
 * those whose name contains an entry.
 */
using UnityEngine;

public class DeactivateColliders : MonoBehaviour {

	public string[] targetNames;
	
	void OnCollisionEnter (Collision collision)
	{
		//Deactivate any object that bumped this object
		if (targetNames.Length == 0)
		{
			collision.gameObject.SetActive (false);
			Debug.Log ("DeactivateColliders: " + collision.gameObject.name);
		}
		
		foreach (string name in targetNames)
		{
			// Substring match, so an entry "Rock" also matches "Rock (1)".
			if (collision.gameObject.name.Contains (name))
			{
				collision.gameObject.SetActive (false);
				Debug.Log ("DeactivateColliders: " + collision.gameObject.name);
			}
		}
	}
}
