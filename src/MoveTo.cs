using UnityEngine; 

/// <summary>
/// Smoothly moves an object to the target position destination.  
/// </summary>
public class MoveTo : MonoBehaviour 
{
    /// <summary>
    ///  position this object will be moving to, in either local or world space coordinates
    /// </summary>
    public Vector3 targetPosition; 
	
	/// <summary>
	/// if not smoothed, the lerp speed (value from 0 to 100)
	/// </summary>
	public float rate; 

	/// <summary>
	/// if true, will use smooth damp instead of standar lerp
	/// </summary>
	public bool smooth; 

	/// <summary>
	/// forces the script to use this objects local position instead of world position
	/// </summary>
	public bool useLocalPosition; 

    Vector3 velocity;

    /// <summary>
    /// In lerp mode rate times deltaTime is the fraction of the remaining gap covered each frame,
    /// so the object slows as it nears the target. With SmoothDamp, rate is the smooth time in
    /// seconds.
    /// </summary>
    void Update()
    {
	    if(useLocalPosition)
		{			
	        if(smooth) //tweenz 
	        {
	            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, rate); 
	        }
	        else //lerp
	        {
	            // With rate 5 at 60 fps the step is about 0.083 of the gap; a product over 1 is
	            // clamped by Lerp, so the object snaps.
	            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, rate*Time.deltaTime);
	        }
		}
		else
		{		
	        if(smooth) //smooth damp
	        {
	            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, rate); 
	        }
	        else   //lerp
	        {
	            transform.position = Vector3.Lerp(transform.position, targetPosition, rate*Time.deltaTime);
	        }
		}
    }
}
