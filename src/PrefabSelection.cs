using UnityEngine; 

/// <summary>
/// tool for saving / loading user preferences for prefab look/feel.
/// </summary>
public class PrefabSelection : MonoBehaviour
{
    /// <summary>
    /// Loads a selected prefab from Resources which is specified by the user via PlayerPrefs.
    /// </summary>
    /// <param name="path">resource path to folder with selectable prefabs</param>
    /// <param name="defaultName">fallback prefab name</param>
    /// <returns></returns>
    public static GameObject Load(string path, string defaultName)
    {          
        // load from user preference choice
        string prefabID = PlayerPrefs.GetString(path);
        // The preference key is the folder path itself, and the stored name is appended straight
        // after it, so the path needs its trailing slash.
        GameObject newObject = Resources.Load(path + prefabID) as GameObject;
        
        // With no saved choice, GetString returns an empty string and the path alone is tried
        // first.
        if(newObject == null)
        {           
            Debug.Log("PrefabSelection: Load() resource not found '" + path + prefabID + "'.  Loading default...");
            // things didn't work our so great, load fallback prefab
            newObject = Resources.Load(path + defaultName) as GameObject;

            if(newObject == null)
            {
                Debug.LogError("PrefabSelection: Load() unable to load default resource '" + path + defaultName + "'");                            
            }            
        }

        // May return null when both the chosen prefab and the default are missing.
        return newObject;
    }

    /// <summary>
    /// saves a user-specified prefab by its resource path and its instantiated name
    /// </summary>
    /// <param name="path">resource path to selectable prefab</param>
    /// <param name="name">game object name (after instantiation)</param>
    public static void Save(string path, string name)
    {
        // One choice is kept per folder path; saving again overwrites it.
        PlayerPrefs.SetString(path, name);
    }
}
