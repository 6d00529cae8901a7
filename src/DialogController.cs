using UnityEngine;

public class DialogController : MonoBehaviour {

	[System.Serializable]
	public class Character
	{
		public GameObject characterPrefab;
		public Vector3 position;
		public Vector3 rotation;
		public bool oscillate = true;
		
	}
	
	[System.Serializable]
	public class Dialog
	{
		public int characterIndex;
		public string text;
		public GameObject objectToActivate;
	}
	
	public Character[] characters;
	public Dialog[] dialogArray;
	public TalkBubble talkBubble;
	public bool loopDialog;
	public GameObject backgroundPrefab;

	public string nextSceneToLoad;
	
	public bool isFinished
	{
		get
		{
			return currentDialog >= dialogArray.Length;
		}
	}
	
	private int currentDialog;
	public float textDisplayDuration = 3.0f;				//Number of seconds to display each line of text
	private float textDisplayStartTime;
	public float startDelay = 3f;
	
	void Start () {
		if (backgroundPrefab)
			Instantiate (backgroundPrefab);
		
		//Make all the characters
		foreach (Character c in characters)
		{
			// Replaces the prefab reference with the spawned instance, so later code uses the
			// scene object.
			c.characterPrefab = Instantiate (c.characterPrefab, c.position, Quaternion.identity) as GameObject;
			c.characterPrefab.transform.eulerAngles = c.rotation;
			
			//Make each character speak:
			//Create the TalkBubble beneath whatever child transform
			GameObject talkBubbleClone = Instantiate (talkBubble.gameObject) as GameObject;
			talkBubbleClone.transform.position = c.position;
			if (c.characterPrefab.collider)
				talkBubbleClone.transform.position = new Vector3 (c.position.x, c.characterPrefab.collider.bounds.max.y, c.position.z);
			talkBubbleClone.transform.parent = c.characterPrefab.transform;
			// The bubble is looked up later by this exact child name.
			talkBubbleClone.name = "TalkBubble";
		}
		
		textDisplayStartTime = Time.time;
		
		//Deactivate all dialog bubbles
		foreach (Character c in characters)
		{
			c.characterPrefab.transform.Find ("TalkBubble").gameObject.SetActive(false);
		}
	}
	
	void LoadNextScene ()
	{
		SceneTransitionManager.StartFadeToNextScreen (nextSceneToLoad);
	}
		
	/// <summary>
	/// Runs every fixed step, reassigning bubble text and activating the object repeatedly while
	/// each line is shown.
	/// </summary>
	void FixedUpdate () {
		//Make sure we've started
		if (Time.time < textDisplayStartTime + startDelay)
			return;

		//Start over the dialog if we're done - or - load the next scene
		if (currentDialog >= dialogArray.Length)
		{
			if (loopDialog)
			{
				currentDialog = 0;
			}
			else
			{
				// Without looping, LoadNextScene is called on every fixed step after the last
				// line.
				LoadNextScene ();
				return;
			}
		}
		
		//Deactivate all dialog bubbles
		foreach (Character c in characters)
		{
			c.characterPrefab.transform.Find ("TalkBubble").gameObject.SetActive(false);
		}
		
		//Find the character making the most recent dialog
		GameObject currentCharacter = characters[dialogArray[currentDialog].characterIndex].characterPrefab;
		
		//Activate that dialog bubble and game text
		TalkBubble bubble = currentCharacter.transform.FindChild ("TalkBubble").GetComponent<TalkBubble>();
		bubble.gameObject.SetActive (true);
		bubble.textArray[0] = dialogArray[currentDialog].text;
		
		//Optionally active an object related to this dialog (in the scene, perhaps close to the character that says it)
		if (dialogArray[currentDialog].objectToActivate)
			dialogArray[currentDialog].objectToActivate.SetActive(true);

		//Increment to the next dialog
		if (Time.time - startDelay > textDisplayStartTime + textDisplayDuration)
		{
			// counted from before the start delay, so the next line shows at once for its full duration
			textDisplayStartTime = Time.time - startDelay;
			currentDialog ++;
		}
	}
	
	public void Skip () {
		LoadNextScene ();
	}
}
