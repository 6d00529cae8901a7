/*
 * Runs the check-in screen. Escape returns to TitleScene, and a UI button named "NEXT" asks
 * LevelLoaderScript to load the next procedure level.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckinManager : MonoBehaviour
{
    public static CheckinManager instance { get; private set; } 
	public GameObject smallTick;
	public GameObject bigTick;
	public TickAnim tickAnim;
	public GameObject lightSc;
	public GameObject nextButton;

	static Dictionary<string, int> bw;
	// Use this for initialization
	void Start ()
	{	
		// Assigned in Start, so callers in other Awake methods still see the old value.
		instance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if (Input.GetKeyDown (KeyCode.Escape)) {
						
			Application.LoadLevel ("TitleScene");
				
		}
	}

	public void anyUIButtonClick (string name, GameObject gob_)
	{
		switch (name) {
		case "NEXT":
			LevelLoaderScript.instance.LoadProcedureLevel ();
			break;				
		}
	}
}
