/*
 * Loads a level by name while showing the handheld activity indicator, using one hidden host
 * object that is kept across level loads and runs the loading coroutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Asynchronously load level with visual indicator
/// </summary>
public class LoadWithIndicator : MonoBehaviour
{
    static LoadWithIndicator instance;

    public static void Load(string levelName)
    {
        if(instance == null)
        {
            GameObject newIndicator = new GameObject();
            newIndicator.name = "LoadWithIndicatorInstance";
            instance = newIndicator.AddComponent<LoadWithIndicator>();
            DontDestroyOnLoad(newIndicator);
        }
        instance.StartCoroutine(LoadThread(levelName));
    }

    static IEnumerator LoadThread(string levelName)
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        // A short wait lets the indicator start before the load begins.
        yield return new WaitForSeconds(0.01f);
        Application.LoadLevel(levelName);
    }

    void OnLevelWasLoaded(int level)
    {
        // Runs on the kept host after the load and ends the indicator started in LoadThread.
        Handheld.StopActivityIndicator();
    }
}
