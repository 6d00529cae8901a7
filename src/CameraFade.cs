using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen colour overlay drawn through OnGUI; a single instance is found or created on first
/// use.
/// </summary>
public class CameraFade : MonoBehaviour {
	public Texture2D fadeTexture;
	public float fadeDelay;
	public System.Action onFadeFinish;
	private static CameraFade mInstance = null;
	private static CameraFade instance
	{
		get
		{
			if(mInstance  ==  null)
			{
				// The first access creates a CameraFade object when none is in the scene, so
				// static callers never need one placed by hand.
				mInstance = FindObjectOfType(typeof (CameraFade)) as CameraFade;
				if (mInstance ==  null)
				{
					mInstance = new GameObject("CameraFade").AddComponent<CameraFade>();
				}
			}
			
			return mInstance;
		}
	}
	
	public Color currentScreenOverlayColor = new Color(0, 0, 0, 0);
	public Color targetScreenOverlayColor = new Color(0, 0, 0, 0);
	public Color deltaColor = new Color(0, 0, 0, 0);
	public GUIStyle backgroundStyle = new GUIStyle();
	public int fadeGUIDepth = -1000;
	
	//State flow for easy check of flash transisions
	private static bool hasFinishedFade;		//Completely finished fade
	/// <summary>
	/// Static, so it guards against ClearCameras starting the coroutine more than once per fade.
	/// </summary>
	private static bool isClearing;				//Fade finsish but currntly clearning the camera transform

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			instance.init();
		}
	}
	
	public void init( ) {
		// A 1x1 texture is stretched over the whole screen; its single pixel holds the overlay
		// colour.
		instance.fadeTexture = new Texture2D(1,1);
		instance.backgroundStyle.normal.background = instance.fadeTexture;
	}

	void OnGUI ()
	{
		if (hasFinishedFade) {
			SetScreenOverlayColor(instance.targetScreenOverlayColor);
		}
		else 
		if (!hasFinishedFade  &&  Time.realtimeSinceStartup > instance.fadeDelay  &&  Event.current.type == EventType.Repaint) {
			// color change for this frame, in its one repaint pass
			Color frameColorChange = instance.deltaColor * Time.deltaTime;
			//test for finish fading
			if (Mathf.Abs(instance.currentScreenOverlayColor.a - instance.targetScreenOverlayColor.a) < Mathf.Abs(frameColorChange.a)) {
				hasFinishedFade = true;
			} else {
				//Change the shade
				SetScreenOverlayColor (instance.currentScreenOverlayColor + frameColorChange);
			}
			
			
			// check end conditions of fade
			if (hasFinishedFade) {
				//manually finish off the fade score to the exact target to prevent overshoot
				SetScreenOverlayColor (instance.targetScreenOverlayColor);
				
				
				// clear the cameras when fully faded out, otherwise report the finish
				if (instance.targetScreenOverlayColor.a == 1.0f) {
					ClearCameras();
				} else {
					if(instance.onFadeFinish != null) {
						instance.onFadeFinish();
					}
				}
			}
		}
		
		// only draw the texture when the alpha value is greater than 0
		if(currentScreenOverlayColor.a > 0) {
			GUI.depth = instance.fadeGUIDepth;
			// The rectangle starts at -10 so the label covers the screen edges.
			GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), instance.fadeTexture, instance.backgroundStyle);
		}
	}
	
	/* Clear the active cameras out of the scene and call the fade finished callback
	 * when the camera clearing completes, because the camera rendering needs to update
	 * a few more times. */
	private void ClearCameras ()
	{
		if (!isClearing) {
			isClearing = true;
			StartCoroutine(ClearCamerasThread());
		}

	}
	private IEnumerator ClearCamerasThread ()
	{
		
		// Waiting several frame ends and fixed steps lets the cameras render with the new settings
		// before the overlay is removed and the callback runs.
		yield return new WaitForEndOfFrame();
		yield return new WaitForFixedUpdate();
		Camera[] cameraArray = FindObjectsOfType<Camera>();
		foreach(Camera camera in cameraArray) {
			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.backgroundColor = instance.targetScreenOverlayColor;
			// A culling mask of zero renders nothing, so each camera shows only the solid overlay
			// colour.
			camera.cullingMask = 0;
		}
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForFixedUpdate();		//give the renderer time to update cameras
		yield return new WaitForEndOfFrame();
		yield return new WaitForFixedUpdate();
		SetScreenOverlayColor(new Color(0,0,0,0));
		
		if(instance.onFadeFinish != null) {
			instance.onFadeFinish();
		}
	}
	
	//Set the currentScreenOverlayColor and update the fadeTexture
	private static void SetScreenOverlayColor(Color newScreenOverlayColor) {
		instance.currentScreenOverlayColor = newScreenOverlayColor;
		instance.fadeTexture.SetPixel (0, 0, instance.currentScreenOverlayColor);
		instance.fadeTexture.Apply ();
	}
	
	// fade from/to a transparent version of the screen overlay color
	// * Supports fadeIn and fadeOut
	//@isFadeIn: 		from=1,  to=0  
	//@isFadeIn: false: 			from=0,  to=1  
	
	public static void StartAlphaFade (Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay = -1.0f, System.Action OnFadeFinish = null)
	{
		hasFinishedFade = false;
		isClearing = false;
		
		//Set only the transparency
		if(fadeDuration <= 0.0f) {
			// the colour is the finished fade's target at once, so it holds and no earlier callback runs again
			instance.targetScreenOverlayColor = newScreenOverlayColor;
			SetScreenOverlayColor(newScreenOverlayColor);
			hasFinishedFade = true;
		} else {
			// record the callback; a null argument clears the previous fade's
			instance.onFadeFinish = OnFadeFinish;
			
			//Set the fade delay
			if(fadeDelay > 0.0f) {
				instance.fadeDelay = Time.realtimeSinceStartup + fadeDelay;
			}
			else {
				// A past time, so the fade starts at once even if an earlier delay is still pending.
				instance.fadeDelay = -100.0f;
			}

			// Set the start and end points (only transparency changes)
			if(isFadeIn) {
				instance.targetScreenOverlayColor = new Color(newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, 0);
				SetScreenOverlayColor(newScreenOverlayColor);
			} else {
				instance.targetScreenOverlayColor = newScreenOverlayColor;
				SetScreenOverlayColor(new Color(newScreenOverlayColor.r, newScreenOverlayColor.g, newScreenOverlayColor.b, 0));
			}
			
			// calculate the color change per second to complete the fade in the specified time
			instance.deltaColor = (instance.targetScreenOverlayColor - instance.currentScreenOverlayColor) / fadeDuration;
		}
	}
		
	/// <summary>
	/// Clear the instance and destroy the camerafade gameobject
	/// </summary>
	void Die()
	{
		mInstance = null;
		Destroy(gameObject);
	}
	
	void OnApplicationQuit()
	{
		mInstance = null;
	}
}
