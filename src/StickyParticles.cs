using UnityEngine;
using System.Collections;

// Concept of Sticky Particles is to have a particle system that sticks to object it collides with
// It can be used for tires, bullets, shells, or arrows, etc
public class StickyParticles : MonoBehaviour
{
	// public members
	public string stickerPoolName;						// pool of sticker objects to attach to target
    public float moveOutFactor = 0.01f;					// move the sticker out of the collider by this amount so not intersecting
	public bool alignToNormal = true;					// sticker pool object's forward align with target collider normal
	public bool scaleEvenly;							// grow the same in all directions
	public bool isReducing;
	
	// private members
	private GameObjectPool stickerPool;					// pool of objects to Spawn on Particle Collision
	/// <summary>
	/// Starts at 16 and grows to safeCollisionEventSize on demand, so GetCollisionEvents never
	/// overflows it.
	/// </summary>
	private ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];  // collision events
	private float startingEmissionRate;
	private float startingSpeed;
	private bool stopReducingEmission;


	// setup
	void Awake() 
	{
		// Baselines captured here are what EnableEmissionAtRate scales against.
		startingEmissionRate = particleSystem.emissionRate;
		startingSpeed = particleSystem.startSpeed;

		GameObject poolGameObject = GameObject.Find(stickerPoolName);
		if( poolGameObject )
		{
			stickerPool = poolGameObject.GetComponent<GameObjectPool>();
		}
		if( stickerPool == null )
		{
			Debug.LogError ("ERROR: StickyParticles could not find source object pool named '" + stickerPoolName + "'");
		}
	}

	// emit a smaller amount each time over the time interval
	public void ReduceEmissionsOverTime(float interval)
	{
		if( isReducing )
			return;
			
		StartCoroutine(ReduceEmissionsCoroutine(interval) );
	}

	IEnumerator ReduceEmissionsCoroutine(float interval)
	{
		if( isReducing )
			yield break;
			
		isReducing = true;
		stopReducingEmission = false;

		// With this per-second decrement, emission reaches about zero after interval seconds. For
		// example, a rate of 100 and an interval of 4 gives 25 per second.
		float reductionRate = startingEmissionRate/interval;
		
		// The loop also ends early when EnableEmissionAtRate sets stopReducingEmission; the system is
		// stopped only when the reduction ran to its end.
		while( !stopReducingEmission && particleSystem.emissionRate > 1)
		{
			particleSystem.emissionRate -= reductionRate * Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		if( !stopReducingEmission )
			particleSystem.Stop();
		isReducing = false;
	}

	// set the emission rate back to full
	public void EnableEmissionAtRate(float fractionOfFullRate)
	{
		// Values above 1 are capped to the full rate. Values at or below 0 are not clamped.
		float rate = Mathf.Min(fractionOfFullRate, 1.0f );

		// Tells a running reduction coroutine to exit without stopping the system.
		stopReducingEmission = true;
		particleSystem.emissionRate = startingEmissionRate * rate;
		particleSystem.startSpeed = startingSpeed * rate;
		particleSystem.Play();
	}


	private void OnParticleCollision(GameObject targetCollider) 
    {
        ParticleSystem p = GetComponent<ParticleSystem>();
        int safeLength = p.safeCollisionEventSize;
		if (collisionEvents.Length < safeLength)
        {
			collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
        }
		
		if( stickerPool == null )
		{
			Debug.LogError ("StickyParticle OnParticleCollision() does not have a sticker pool!");
			return;
		}
	
        int numCollisionEvents = p.GetCollisionEvents(targetCollider, collisionEvents);
        	
        int i = 0;
        while (i < numCollisionEvents) 
        {
			// new sticker at position collided with
			Vector3 position = collisionEvents[i].intersection;		// point of contact
			// Pushed along the surface normal by moveOutFactor so the sticker does not z-fight
			// with the surface.
			position += collisionEvents[i].normal * moveOutFactor;		// nudge the sticker out of the target
			GameObject stickerGameObject = stickerPool.GetNextObject();
			stickerGameObject.transform.position = position;
			
			// align to surface normal
			if( alignToNormal )
			{
				// The sticker's forward faces into the surface.
				stickerGameObject.transform.forward = -collisionEvents[i].normal;
			}

			// The pool hands the object back at the prefab's scale, so the range is half to double
			// the prefab's size each time.
			float newScaleX = Random.Range(stickerGameObject.transform.localScale.x/2, stickerGameObject.transform.localScale.x * 2 );
			float newScaleY = Random.Range(stickerGameObject.transform.localScale.y/2, stickerGameObject.transform.localScale.y * 2 );
			if(scaleEvenly)
			{
				newScaleY = newScaleX;
			}
			stickerGameObject.transform.localScale = new Vector3(newScaleX, newScaleY, stickerGameObject.transform.localScale.z);

			stickerGameObject.transform.parent = collisionEvents[i].collider.transform;		// also parent to collider - in case it gets destroyed
			
			// only every other collision event gets a sticker
			i += 2;
        }
	}
}
