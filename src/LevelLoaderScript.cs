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

	void Awake ()
	{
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
