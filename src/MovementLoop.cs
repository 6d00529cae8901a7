using UnityEngine;

/// <summary>
/// moves an object according to the 'velocity' variable, and handles "wrap around" behaviour when a 'movementRange' is noted. 
/// </summary>
public class MovementLoop : MonoBehaviour
{
    /// <summary>
    /// Current magnitude and direction 
    /// </summary>
    public Vector3 velocity;

    /// <summary>
    /// When greater than 0, the script will wrap around within that range.  A value of 0 means no wrapping.
    /// </summary>
    public Vector3 movementRange; 

    Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    /// <summary>
    /// Each axis wraps by one range length once the offset from the start passes plus or minus the
    /// range. With range 10 and start 0, an x of 10.5 becomes 0.5.
    /// </summary>
    void Update()
    {
        transform.position += velocity * Time.deltaTime;

        Vector3 pos = transform.position;

        // One subtraction per frame assumes the per-frame step is smaller than the range.
        if(movementRange.x != 0)
        {
            if(pos.x - startPosition.x > movementRange.x)
            {
                pos.x -= movementRange.x;
            }
            if(pos.x - startPosition.x < -movementRange.x)
            {
                pos.x += movementRange.x;
            }
        }

        if(movementRange.y != 0)
        {
            if(pos.y - startPosition.y > movementRange.y)
            {
                pos.y -= movementRange.y;
            }
            if(pos.y - startPosition.y < -movementRange.y)
            {
                pos.y += movementRange.y;
            }
        }

        if(movementRange.z != 0)
        {
            if(pos.z - startPosition.z > movementRange.z)
            {
                pos.z -= movementRange.z;
            }
            if(pos.z - startPosition.z < -movementRange.z)
            {
                pos.z += movementRange.z;
            }
        }

        transform.position = pos;
    }
}
