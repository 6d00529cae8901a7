using UnityEngine;

/// <summary>
/// generic class for loading and instantiating a player-specified game object 
/// (intended for user settings of things like level completion icons)
/// </summary>
public class PrefabLoader : MonoBehaviour
{
    /// <summary>
    /// resource path to player prefab folder
    /// </summary>
    public string resourcesPath;
    
    /// <summary>
    /// fallback prefab for when the script/user-preference state couldn't be loaded
    /// </summary>
    public string defaultPrefabName;

    /// <summary>
    /// If true, selects a random prefab from the specified 'playerPrefabsPath' resource path
    /// </summary>
    public bool randomize;
    
    /// <summary>
    /// Instantiated object, also sensible in the editor
    /// </summary>
    public GameObject prefabInstance { get; private set; }

    void Awake()
    {
        Reload();
    }

    /// <summary>
    /// Reloads current player icon from the 'resourcesPath'
    /// </summary>
    /// <param name="transferPosition">When true, the icon's position is transferred over the next instance.</param>
    /// <param name="transferEulers">When true, the icon's rotation is transferred over the next instance.</param>
    public virtual void Reload(bool transferPosition = false, bool transferEulers = false)
    {
        GameObject loadedPrefab;

        if(randomize)
        {
            GameObject[] prefabs = Resources.LoadAll<GameObject>(resourcesPath);
            // An empty folder gives no prefab, which the check below reports.
            loadedPrefab = prefabs.Length > 0 ? prefabs[Random.Range(0, prefabs.Length)] : null;

            if(!loadedPrefab)
            {
                Debug.LogError("PrefabLoader: load random object failed");
                return;
            }
        }
        else
        {
            loadedPrefab = PrefabSelection.Load(resourcesPath, defaultPrefabName);
            if(!loadedPrefab)
            {
                Debug.LogError("PrefabLoader: could not load " + resourcesPath + ":" + defaultPrefabName);
                return;
            }
        }

        // load prefab
        GameObject newObject = Instantiate(loadedPrefab) as GameObject;

        // The new object is created before the old one is destroyed, so a failed load keeps the
        // current instance.
        if(newObject == null)
        {
            Debug.LogError("PrefabLoader: could not instantiate " + resourcesPath + ":" + defaultPrefabName);
            return;            
        }

        // if there is an icon for this pin, delete it
        if(prefabInstance)
        {
            // position / rotate to match the icon we are replacing
            if(transferPosition)
            {
                newObject.transform.position = prefabInstance.transform.position;
            }

            if(transferEulers)
            {
                newObject.transform.eulerAngles = prefabInstance.transform.eulerAngles;
            }

            // Destroy takes effect at the end of the frame; position and rotation were copied
            // before it was called.
            Destroy(prefabInstance);
        }

        prefabInstance = newObject;        
    }
}
