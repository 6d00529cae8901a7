using UnityEngine;

/// <summary>
/// Spawns a player-specified group of prefab objects to be repositioned on an infinite loop.
/// </summary>
public class PrefabSpawnManager : MonoBehaviour
{	
	const float relocatePauseInterval = 3f; 

    /// <summary>
    /// Holds every manager in the scene for the static group moves; it is refilled each time a
    /// manager spawns.
    /// </summary>
    static PrefabSpawnManager[] spawnManagerArray;
    
    /// <summary>
    /// Prefabs (game objects prepped as prefabs) that need to be spawned
    /// </summary>
    public GameObject[] gameObjectArray;
    
    /// <summary>
    /// Instantiations of each of the prefabs 
    /// </summary>
    protected GameObject[] spawnedObjectsArray;
    
    /// <summary>
    /// Amount of game objects to spawn into the scene
    /// </summary>
    public int spawnCount;
    
    /// <summary>
    /// float value to the left of which objects will be teleported to the right side.
    /// </summary>
    public float xMin;
	
	/// <summary>
    /// float value to the right of which objects will be teleported to the left side.
    /// </summary>
    public float xMax;
	
	/// <summary>
    /// float value below which objects will be teleported to the top.
    /// </summary>
    public float zMin;
	
	/// <summary>
    /// float value above which objects will be teleported to the bottom.
    /// </summary>
    public float zMax;
	
	/// <summary>
    /// Origin for the group.  
    /// </summary>
    public Vector3 spawnCenter;
	
	/// <summary>
    /// When true, objects selected from 'gameObjectArray' will be random, in no particular order.
    /// </summary>
    public bool isSelectionOrderRandom;
	
	/// <summary>
    /// when true, each object after the first in the group will be spawned infinitely in the same direction on the x axis.
    /// </summary>
	public bool spawnSequentiallyX;
	
	/// <summary>
    /// When true, objects teleporting to the other side of the x/z-axes will rotate around by 180 degrees overall.
    /// </summary>
    public bool rotateSpawns180;
	
	float[] relocateTime;

	/// <summary>
    /// Globally repositions spawn managers (groups) origin centers.
    /// </summary>
    /// 
    /// <param name="newCenter">
    /// The position to where the maanger groups center will move.
    /// </param>
    public static void UpdateCenters(Vector3 newCenter)
    {
        if(spawnManagerArray == null || spawnManagerArray.Length <= 0)
        {
            return;
        }
        
        foreach(PrefabSpawnManager spawnManager in spawnManagerArray)
        {
            spawnManager.spawnCenter = newCenter;
        }
    }
    
    /// <summary>
    /// forces all spawn manager groups to position themselves a certain distance away
    /// from their current position
    /// </summary>
    /// <param name="offset">How far away from the manager's current location to move the group.</param>
    public static void MoveAllOffset(Vector3 offset)
    {
        if(spawnManagerArray == null || spawnManagerArray.Length <= 0)
        {
            return;
        }
        
        foreach(PrefabSpawnManager spawnManager in spawnManagerArray)
        {
            spawnManager.MoveOffset(offset);
        }        
    }

    /// <summary>
    /// forces all spawn manager groups to position themselves a certain a certain position
    /// </summary>
    /// 
    /// <param name="position">Where to move the spawn manager group.</param>
    public static void MoveAllTo(Vector3 position)
    {
        if(spawnManagerArray == null || spawnManagerArray.Length <= 0)
        {
            return;
        }
        
        foreach(PrefabSpawnManager spawnManager in spawnManagerArray)
        {
            spawnManager.MoveTo(position);
        }
    }
    
    /// <summary>
    /// Simple randomize algorithm to randomize an array
    /// </summary>
    /// <param name="array">the array to be randomized</param>
    public static void RandomizeArray<T>(T[] array)
    {
        // Fisher-Yates shuffle. j ranges over i to n - 1 because Random.Range excludes the integer
        // maximum, so every order is equally likely.
        int n = array.Length;
        for(int i = 0; i < n; i++)
        {
            int j = Random.Range(i, n);

            var temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }

    /// <summary>
    /// Instantiate/spawn the objects in the group
    /// </summary>
    protected void DoSpawn()
    {
        if(gameObjectArray == null || gameObjectArray.Length <= 0)
        {
            Debug.LogError("PrefabSpawnManager '" + name + "' has no game objects to spawn!");
            return;
        }

        // A spawnCount of zero gives empty arrays, and Update then does nothing.
        spawnedObjectsArray = new GameObject[spawnCount];
        relocateTime = new float[spawnCount];
        
        // gotta set up this here array for the random selection.
        int[] randomArray = new int[spawnCount];
        
        if(isSelectionOrderRandom)
        {
            for(int i = 0; i < randomArray.Length; i++)
            {
                // Filling with i mod the prefab count before shuffling means each prefab appears
                // an even number of times. Five spawns of two prefabs give three of one and two of
                // the other.
                randomArray[i] = i % gameObjectArray.Length;
            }
            
            RandomizeArray(randomArray);
        }

        // loop through and decide which spawnable object to spawn by which method,
        // then instantiate it
        for(int i = 0; i < spawnCount; i++)
        {
            int spawnableObjectIndex = i % gameObjectArray.Length;
            
            if(isSelectionOrderRandom)
            {
                spawnableObjectIndex = randomArray[i];
            }

            spawnedObjectsArray[i] = Instantiate(gameObjectArray[spawnableObjectIndex]) as GameObject;
            spawnedObjectsArray[i].transform.parent = transform;

            // The y position is taken from the prefab's own instantiated position; only x and z
            // are placed.
            Vector3 newPosition = new Vector3(spawnCenter.x+Random.Range(xMin, xMax), spawnedObjectsArray[i].transform.position.y, spawnCenter.z+Random.Range(zMin,zMax));

            if(spawnSequentiallyX)
            {
                newPosition.x = spawnCenter.x + xMin;
                // The spacing is (xMax - xMin) / spawnCount, so the last copy sits one step short
                // of xMax. A box from 0 to 10 with 5 copies gives 0, 2, 4, 6, 8.
                newPosition.x += ((xMax - xMin) / spawnCount) * i;
            }

            spawnedObjectsArray[i].transform.position = newPosition;

            if(rotateSpawns180)
            {
                Vector3 newRotation = spawnedObjectsArray[i].transform.eulerAngles;
                newRotation.y += 180.0f;
                spawnedObjectsArray[i].transform.eulerAngles = newRotation;
            }

            relocateTime[i] = 0;
        }

        // Runs at the end of every spawn, so the static list includes all managers that exist by
        // then.
        spawnManagerArray = FindObjectsOfType<PrefabSpawnManager>();
    }
    
    void Start()
    {
        DoSpawn();
    }
   
    void MoveTo(Vector3 position)
    {
        for(int i = 0; i < spawnCount; i++)
        {
            if(spawnedObjectsArray[i])
            {
                // Keeps each copy's offset from the old center. spawnCenter itself does not change
                // here.
                Vector3 oldVector = spawnedObjectsArray[i].transform.position - spawnCenter;
                spawnedObjectsArray[i].transform.position = position + oldVector;
            }
        }
    }
    
    void MoveOffset(Vector3 offset)
    {
        for(int i = 0; i < spawnCount; i++)
        {
            if(spawnedObjectsArray[i])
            {
                spawnedObjectsArray[i].transform.position += offset;
            }
        }
    }

    void Update()
    {
        // Make sure that if this spawn manager object is abused and affected by spawning after the scripts are
        // referenced, it switches back to normal behaviour.
        if(gameObjectArray == null || gameObjectArray.Length == 0)
        {
            return;
        }
        
        for(int i = 0; i < spawnCount; i++)
        {
            // A destroyed copy is skipped, so the rest of the group still wraps.
            if(!spawnedObjectsArray[i])
            {
                continue;
            }
            Vector3 currentPosition = spawnedObjectsArray[i].transform.position;

            // The copy jumps to the opposite edge and not by the box width, so any overshoot past
            // the edge is lost.
            if(currentPosition.x < spawnCenter.x+xMin)
            {
                currentPosition.x = spawnCenter.x+xMax;
                relocateTime[i] = Time.time;
            }
            else if(currentPosition.x > spawnCenter.x+xMax)
            {
                currentPosition.x = spawnCenter.x+xMin;
                relocateTime[i] = Time.time;
            }

            if(currentPosition.z < spawnCenter.z+zMin)
            {
                currentPosition.z = spawnCenter.z+zMax;
                relocateTime[i] = Time.time;
            }
            else if(currentPosition.z > spawnCenter.z+zMax)
            {
                currentPosition.z = spawnCenter.z+zMin;
                relocateTime[i] = Time.time;
            }
            
            spawnedObjectsArray[i].transform.position = currentPosition;
        }
    }
}
