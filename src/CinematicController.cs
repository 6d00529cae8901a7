using UnityEngine;

public class CinematicController : MonoBehaviour 
{
	[System.Serializable]
	public class CinematicScene
	{
		public GameObject camera;
		public float sceneDuration;
		public float fadeInDuration;
		public float fadeOutDuration;
	}
	
	public CinematicScene[] sceneArray;
	public string LevelNameToLoadOnFinish;
	private int currentScene = 0;				//default is the first splash
	private float sceneStartTime;
	private bool hasFadedOut;
	
	void Start()
	{
		//Deactivate all the other cameras than the first one which will take over in Update
		for (int index = 0; index < sceneArray.Length; index ++)
		{
			// Every scene camera must be assigned; a null entry throws here.
			sceneArray[index].camera.SetActive(false);
		}	
		
		ActivateCamera (0);
	}

	void ActivateCamera (int i)
	{
		sceneArray[i].camera.SetActive(true);
		sceneStartTime = Time.time;
		sceneArray[i].camera.SendMessage("StartCinematic", SendMessageOptions.DontRequireReceiver);
		currentScene = i;
		if (sceneArray[i].fadeInDuration != 0f)
			CameraFade.StartAlphaFade (Color.black, true, sceneArray[i].fadeInDuration);
		
		hasFadedOut = false;
	}
	
	void DeactivateCamera (int i)
	{
		sceneArray[i].camera.SendMessage("EndCinematic", SendMessageOptions.DontRequireReceiver);
		sceneArray[i].camera.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Skip the cinematics if they are done
		if (currentScene == sceneArray.Length)
			return;

		//Find the duration for which the current scene's camera has been scene
		float cameraTime = Time.time - sceneStartTime;
		
		//Fade out the scene before time runs out so there is overlap with the next scene
		if (sceneArray[currentScene].fadeOutDuration != 0  &&  cameraTime > sceneArray[currentScene].sceneDuration - sceneArray[currentScene].fadeOutDuration  &&  !hasFadedOut)
		{
			hasFadedOut = true;
			// The fade-out starts fadeOutDuration before the scene ends but runs for 2.1 times as
			// long, so it continues into the next scene.
			CameraFade.StartAlphaFade (Color.black, false, sceneArray[currentScene].fadeOutDuration*2.1f);
		}
		
		//Set the next scene, if this scene has played enough
		if (cameraTime >= sceneArray[currentScene].sceneDuration)
		{
			//Increment to the next scene
			currentScene ++;
			
			//Load the next level if we are done with all scenes
			if (currentScene == sceneArray.Length)
			{
				// After the last scene, currentScene equals sceneArray.Length and Update returns
				// early from then on.
				if (LevelNameToLoadOnFinish != string.Empty)
				{
					LoadWithIndicator.Load (LevelNameToLoadOnFinish);
				}
			}
			else
			{
				//If the new scene is this one, just start it playing again
				//if new scene is an existing scene, reset to it (start playing again)
				//if new scene is another, deactivate all others
				for (int index = 0; index < sceneArray.Length; index ++)
				{
					if (index == currentScene)
					{
						ActivateCamera (index);
					}
					else if (sceneArray[index].camera.activeInHierarchy)
					{
						DeactivateCamera (index);
					}
				}
			}
		}
	}
}
