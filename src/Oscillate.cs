using UnityEngine;

/// <summary>
/// handles objects that rotate oscillate the position, rotation or scale on any of three axis.
/// </summary>
public class Oscillate : MonoBehaviour 
{
    /// <summary>
    /// Magnitude (in euler degrees) on the axis specified
    /// </summary>
    public Vector3 oscillationAmount; 
	
    /// <summary>
    /// Magnitude of the rate at which the oscillation occurs on the axis specified
    /// </summary>
    public Vector3 oscillationRate; 
    
    /// <summary>
    /// Magnitude of the oscillation occurs on scale on the axis specified
    /// </summary>
    public Vector3 scaleAmount = new Vector3(0,0,0);
    
    /// <summary>
    /// Magnitude of the oscillation rate occurs on scale on the axis specified
    /// </summary>
    public Vector3 scaleRate = new Vector3(0,0,0);

    /// <summary>
    /// Magnitude of the position oscillation amount
    /// </summary>
    public Vector3 positionAmount;
    
    /// <summary>
    /// Rate at which the position oscillates
    /// </summary>
    public Vector3 positionRate;


    /// <summary>
    /// when true, an internal float adds a variety to the oscillation behaviors
    /// </summary>
    public bool randomizeOffset = true;
    
    Vector3 startingEulers; 
    Vector3 startingScale;
    Vector3 startingPosition;

    float timeOffset; 
    
    bool hasRun = false; 


    /// <summary>
    /// Starting values are captured once, so the oscillation moves around the pose the object had
    /// at Start.
    /// </summary>
    void Start()
    {
        startingEulers = transform.eulerAngles;
        startingScale = transform.localScale;
        startingPosition = transform.position;

        if(randomizeOffset)
        {
            // A random phase stops identical objects from moving in step.
            timeOffset = Random.Range(.001f,109.999f);
        }
    }

    void Update()
    {	
        hasRun = true;

        Vector3 newEulers;  
                
        float currentTime = Time.time + timeOffset; 
        
        // Each angle is start plus sin(t times rate) times amount; amount 10 swings the angle 10
        // degrees either way.
        newEulers.x = startingEulers.x+Mathf.Sin(currentTime * oscillationRate.x) * (oscillationAmount.x);  
        newEulers.y = startingEulers.y+Mathf.Sin(currentTime * oscillationRate.y) * (oscillationAmount.y);  
        newEulers.z = startingEulers.z+Mathf.Sin(currentTime * oscillationRate.z) * (oscillationAmount.z);  
        
        transform.eulerAngles = newEulers;
        
        Vector3 newScale;  
        
        // Scale amount is a fraction of the starting scale. Amount 0.2 on scale 2 moves between
        // 1.6 and 2.4.
        newScale.x = startingScale.x+startingScale.x*Mathf.Sin(currentTime * scaleRate.x) * (scaleAmount.x);  
        newScale.y = startingScale.y+startingScale.y*Mathf.Sin(currentTime * scaleRate.y) * (scaleAmount.y);  
        newScale.z = startingScale.z+startingScale.z*Mathf.Sin(currentTime * scaleRate.z) * (scaleAmount.z); 
        
        transform.localScale = newScale;
        
        // Position is only changed when some amount is positive, so a negative amount alone leaves
        // the position free.
        if(positionAmount.x > 0 || positionAmount.y > 0 || positionAmount.z > 0)
        {	
            Vector3 newPosition;
            
            newPosition.x = startingPosition.x+Mathf.Sin(currentTime * positionRate.x) * (positionAmount.x);  
            newPosition.y = startingPosition.y+Mathf.Sin(currentTime * positionRate.y) * (positionAmount.y);  
            newPosition.z = startingPosition.z+Mathf.Sin(currentTime * positionRate.z) * (positionAmount.z);  
            
            transform.position = newPosition;
        }
    }

    /// <summary>
    /// Fully rewinds the oscillation behavior on all axis.  Not applicable to the position axis.
    /// </summary>
    public void Reset()
    {
        // Nothing is restored before the first Update, since the starting values may not be
        // captured yet.
        if(hasRun)
        { 
            transform.eulerAngles = startingEulers;
            transform.localScale = startingScale;
        }
    }
}
