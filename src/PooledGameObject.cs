using UnityEngine;

/// <summary>
/// a generic pooled game object for reuse.  Sets game object to inactive and stores it as a child of the 'parentPool' for reuse.
/// </summary>
public class PooledGameObject : MonoBehaviour
{
    /// <summary>
    /// the pool this object is part of
    /// </summary>
    public GameObjectPool parentPool; 
    
    /// <summary>
    /// Returns object to the parent pool
    /// </summary>
    public void ReturnToPool()
    {       
        if(parentPool)
        {
            // The object is parented under the pool and deactivated, which is what marks it as
            // free for reuse.
            transform.parent = parentPool.gameObject.transform;
        }
        gameObject.SetActive(false);
    }
}
