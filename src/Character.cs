/*
 * Dresses the character in body, dress and hair textures and animates its eyes. The first time
 * LoadCharacter runs in a session it picks each texture at random and saves it in GameProperties.
 * On later runs it reapplies the saved textures and hides the dirt patches. Awake sets the static
 * instance before Start loads the character and hands this object to LevelLoaderScript.instance.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	public Texture2D[] body;
	public Texture2D[] dress;
	public Texture2D[] hair;
	public Texture2D[] eye;

	public GameObject dress_;
	public GameObject hair_;
	public GameObject body_;
	public GameObject eye_;

	public GameObject dirtPatches;

	private float blinkTicks,tickTime,blink;
	public GameObject sceneObject;

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened Character.
	/// </summary>
	public static Character instance;

	private void Awake ()
	{
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		LoadCharacter ();
		LevelLoaderScript.instance.character = gameObject;
	}

	public void LoadCharacter ()
	{
		// The flag is set true after the first random pick, so later calls reuse the textures
		// saved in GameProperties instead of rolling new ones.
		if (! LevelLoaderScript.instance.isCharacterLoaded) {
						
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Length-1. An empty array makes the indexing below throw.
			int bodyIndex = Random.Range (0, body.Length);
			body_.renderer.material.mainTexture = body [bodyIndex];	
		
			GameProperties.body = body_.renderer.material.mainTexture;

			int dressIndex = Random.Range (0, dress.Length);
			dress_.renderer.material.mainTexture = dress [dressIndex];
	
			GameProperties.dress = dress_.renderer.material.mainTexture;

			int hairIndex = Random.Range (0, hair.Length);
			hair_.renderer.material.mainTexture = hair [hairIndex];
		
			GameProperties.hair = hair_.renderer.material.mainTexture;

			LevelLoaderScript.instance.isCharacterLoaded = true;
				
		} else {
			body_.renderer.material.mainTexture = GameProperties.body;
			dress_.renderer.material.mainTexture = GameProperties.dress;
			hair_.renderer.material.mainTexture = GameProperties.hair;
			// Only this reuse branch hides the dirt patches. A first load leaves them as they are
			// in the scene.
			HideDirtPathces();
		}
	}

	public void HideDirtPathces()
	{
		dirtPatches.SetActive (false);
	}

	// Update is called once per frame
	void Update ()
	{	
		tickTime += Time.deltaTime;

		// blinkTicks counts 0.1 s ticks: eyes half-close at 2.2 s, close at 2.3 s, reopen by 2.6 s,
		// and the cycle restarts at 2.8 s. eye needs at least three textures.
		if (tickTime >= 0.1f) {
			// Resetting to zero rather than subtracting 0.1 drops the leftover time, so ticks run
			// somewhat longer than 0.1 s at low frame rates.
			tickTime = 0;
			blinkTicks ++;
					        
			if (blinkTicks >= 22 && blinkTicks < 23) {
				eye_.renderer.material.mainTexture = eye [1];
			} else if (blinkTicks >= 23 && blinkTicks < 24) {
				eye_.renderer.material.mainTexture = eye [2];
							
			} else if (blinkTicks >= 25 && blinkTicks < 26) {
				eye_.renderer.material.mainTexture = eye [1];
							
			} else if (blinkTicks >= 26 && blinkTicks < 27) {
				eye_.renderer.material.mainTexture = eye [0];
			} else if (blinkTicks >= 28) {
				blinkTicks = 0;
			}
		}
	}
}
