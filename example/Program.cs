// The host's part, and no more: builds what the game's levels hold from the real classes, runs
// frames on the stand-in engine and prints what happens.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Replaced on each check-in or procedure level load, because BuildPatient makes a new Patient
	/// object every time.
	/// </summary>
	static Character patient;
	/// <summary>
	/// Set only when a level other than CheckinScene and PickupScene loads, and null until then.
	/// </summary>
	static FollowWaypoints walker;

	static void Main ()
	{
		// Runs with each loaded level's name. CheckinScene gets the check-in objects, PickupScene
		// gets nothing, and every other name gets a patient and a walker.
		Host.onLevelLoad = level =>
		{
			Console.WriteLine ("Level loaded: " + level);
			if (level == "CheckinScene")
				BuildCheckin ();
			else if (level != "PickupScene")
				BuildProcedure ();
		};
		Application.LoadLevel ("CheckinScene");
		// 51 frames of 0.02 s each run 1.02 s of game time.
		Frames (51);
		PrintPatient ();
		Console.WriteLine ("Lives text: " + GameObject.Find ("Lives Text").GetComponent<TextMesh> ().text);
		Console.WriteLine ("Edition unlocked: " + EditionManagerInterface.isUnlocked);

		Console.WriteLine ("Tap NEXT");
		CheckinManager.instance.anyUIButtonClick ("NEXT", null);
		Frames (6);
		PrintPatient ();
		// With the three waypoints from BuildProcedure, this passes index 2, the last one.
		walker.MoveForward (walker.waypointArray.Length - 1);
		Vector3 position = walker.transform.position, lastWaypoint = walker.waypointArray.Last ().transform.position;
		// The loop stops after 1500 frames (30 s) or as soon as walker tests false, as a destroyed
		// object does. Either way, position holds where the walker stood at the start of the last
		// frame run.
		for (int frame = 1; frame <= 1500 && walker; frame ++) {
			position = walker.transform.position;
			Frames (1);
			// Every 50 frames is one second, so frame / 50 gives whole seconds: frame 100 prints 2
			// s.
			if (frame % 50 == 0 && walker)
				Console.WriteLine ("Walker at " + walker.transform.position + " after " + frame / 50 + " s");
		}
		Console.WriteLine ("Walker stood at " + position + " when it reached the last waypoint " + lastWaypoint);
		Console.WriteLine ("Edition unlocked: " + EditionManagerInterface.isUnlocked);
	}

	static void Frames (int count)
	{
		for (int frame = 0; frame < count; frame ++)
			Host.Frame (0.02f);
	}

	static void PrintPatient ()
	{
		// The texture names come from Textures, such as body0 to body2, so the output shows which
		// texture each part ended up with.
		Console.WriteLine ("Patient: " + string.Join (", ", new[] { patient.body_, patient.dress_, patient.hair_ }.Select (part => part.renderer.material.mainTexture.name))
			+ "; dirt patches shown: " + patient.dirtPatches.activeSelf);
	}

	// As a loaded level would: the object stays inactive while its fields are set.
	static T Make<T> (string name, Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		T component = go.AddComponent<T> ();
		if (setup != null)
			setup (component);
		go.SetActive (true);
		return component;
	}

	static GameObject Part (string name, Transform parent, bool withRenderer = true)
	{
		GameObject part = new GameObject (name) { transform = { parent = parent } };
		if (withRenderer)
			part.AddComponent<Renderer> ();
		return part;
	}

	static Texture2D[] Textures (string name, int count)
	{
		// Each call makes count 1 by 1 textures named by their index: Textures ("hair", 5) gives
		// hair0 to hair4.
		return Enumerable.Range (0, count).Select (index => new Texture2D (1, 1) { name = name + index }).ToArray ();
	}

	static void BuildCheckin ()
	{
		// LoadProcedureLevel indexes this list by waypoint, so waypoint 0 loads EarCheckScene and
		// waypoint 2 loads ThroatCheckScene.
		Make<LevelLoaderScript> ("LevelLoader", loader => loader.procedureLevelNames = new[] { "EarCheckScene", "EyeCheckScene", "ThroatCheckScene" });
		BuildPatient ();
		Make<CheckinManager> ("CheckinManager");
		// Made without Make, so it is active from the start. Main reads its TextMesh text after
		// the first 51 frames.
		new GameObject ("Lives Text").AddComponent<TextMesh> ();
		Make<LifeManager> ("LifeManager");
		Make<IAPManager> ("IAPManager");
		Make<EditionManager> ("EditionManager", edition => edition.unlockItemID = "FullEdition");
	}

	static void BuildPatient ()
	{
		patient = Make<Character> ("Patient", character =>
		{
			character.body = Textures ("body", 3); character.dress = Textures ("dress", 4);
			character.hair = Textures ("hair", 5); character.eye = Textures ("eye", 3);
			character.body_ = Part ("Body", character.transform); character.dress_ = Part ("Dress", character.transform);
			character.hair_ = Part ("Hair", character.transform); character.eye_ = Part ("Eye", character.transform);
			// The only part made without a Renderer, since PrintPatient reads nothing from it but
			// activeSelf.
			character.dirtPatches = Part ("DirtPatches", character.transform, false);
		});
	}

	static void BuildProcedure ()
	{
		BuildPatient ();
		Vector3[] points = { new Vector3 (0, 4, 0), new Vector3 (4, 6, 0), new Vector3 (8, 6, 0) };
		walker = Make<FollowWaypoints> ("Walker", follow =>
		{
			follow.velocity = 2;
			// Plain GameObjects named Waypoint0 to Waypoint2, placed at the points above.
			follow.waypointArray = points.Select ((point, index) => new GameObject ("Waypoint" + index) { transform = { position = point } }).ToArray ();
		});
	}
}
