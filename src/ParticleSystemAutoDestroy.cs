using UnityEngine;

/// <summary>
/// Automatically destroys a particle system after its duration and starting lifetime delay.
/// </summary>
public class ParticleSystemAutoDestroy : MonoBehaviour
{
	void Start ()
	{
	    if(gameObject.particleSystem)
	    {
		    // Destroys after duration plus startLifetime, so particles emitted at the very end can
		    // still finish.
		    Destroy(gameObject, (gameObject.particleSystem.duration + gameObject.particleSystem.startLifetime));
	    }		
	}
}
