/*
 * At start, makes cloneCount copies of this object's first child, parented here, each one more
 * offset step from it.
 */
using UnityEngine;

public class CloneContainer : MonoBehaviour {
	public int cloneCount = 100;
	public Vector3 offset = new Vector3 (1f, 1f, 1f);

	// Use this for initialization
	void Start () {
	
		GameObject go = transform.GetChild (0).gameObject;
	
		for (int index = 0; index < cloneCount; index ++)
		{
			// Index 0 is placed one offset away and index 2 three, so no copy overlaps the
			// original.
			GameObject clone = Instantiate (go, go.transform.position + offset*(index+1), go.transform.rotation) as GameObject;
			clone.transform.parent = transform;
		}
	}
}
