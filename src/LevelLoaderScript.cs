using UnityEngine;

/// <summary>
/// Kept across level loads, so the patient's look survives them; loads the procedure level for the
/// waypoint that the walk reached.
/// </summary>
public class LevelLoaderScript : MonoBehaviour
{
	public static LevelLoaderScript instance;

	public GameObject character;
	public bool isCharacterLoaded;
	public string[] procedureLevelNames;

	private int levelIndex;

	// a later copy, such as the one in the check-in level on a second visit, gives way to the kept one
	void Awake ()
	{
		if (instance != null && instance != this) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void SetLevelData (int waypointIndex)
	{
		levelIndex = waypointIndex;
	}

	public void LoadProcedureLevel ()
	{
		Application.LoadLevel (procedureLevelNames [levelIndex]);
	}
}
