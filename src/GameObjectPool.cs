using UnityEngine;

/// <summary>
/// Hands out copies of a prefab, reusing the inactive children that PooledGameObject.ReturnToPool gave back.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
	public GameObject prefab;

	/// <summary>
	/// The object comes back active, unparented and at the prefab's local scale.
	/// </summary>
	public GameObject GetNextObject ()
	{
		GameObject nextObject = null;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				nextObject = child.gameObject;
				break;
			}
		}

		if (nextObject == null)
		{
			nextObject = Instantiate (prefab) as GameObject;
			PooledGameObject pooledGameObject = nextObject.GetComponent<PooledGameObject> ();
			if (!pooledGameObject)
				pooledGameObject = nextObject.AddComponent<PooledGameObject> ();
			pooledGameObject.parentPool = this;
		}

		nextObject.transform.parent = null;
		nextObject.transform.localScale = prefab.transform.localScale;
		nextObject.SetActive (true);
		return nextObject;
	}
}
