/*
 * Exercises the game's flow components against the simulated host. Each test builds objects with
 * Make, which activates them only after setup has set their fields. Run then advances time in 0.02
 * s frames, and the assertions read object state and the captured console log. The cases cover
 * unlocking the edition through a recorded purchase, lives and their refill timer kept in
 * PlayerPrefs, check-in navigation, a patient's look carried across level loads, and
 * ColorSwitcher. Static game state survives level loads inside a test, so later steps see what
 * earlier steps stored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : Scene
{
	/// <summary>
	/// The nested initializer assigns the new object's transform.parent, so the child is already
	/// parented when it is returned.
	/// </summary>
	static GameObject Child (string name, Transform parent) { return new GameObject (name) { transform = { parent = parent } }; }

	[Fact]
	public void EditionStaysLockedUntilARecordedPurchase ()
	{
		// These locals are filled by the onLevelLoad callback rather than here, because the
		// overlays are created during the level load itself.
		GameObject locked = null, unlocked = null;
		// The callback runs on every load, so loading TitleScene a second time replaces both
		// references with fresh overlays, and the final assertions check those.
		Host.onLevelLoad = level => { locked = new GameObject ("LockedEditionOverlay"); unlocked = new GameObject ("UnlockedEditionOverlay"); };
		Application.LoadLevel ("TitleScene");
		// One frame lets the pending level load finish before the managers exist.
		Run (0.02f);
		IAPManager store = Make<IAPManager> ("store");
		// The store is made first; the absence of "iapManager is NULL" in the log at the end shows
		// the edition manager found it.
		Make<EditionManager> ("edition", e => e.unlockItemID = "full");
		Run (1);
		Assert.False (EditionManagerInterface.isUnlocked);
		Assert.True (locked.activeSelf && !unlocked.activeSelf);
		// The reload creates new overlays before the purchase, so the unlocked state must be
		// applied to them after the purchase is recorded.
		Application.LoadLevel ("TitleScene");
		Run (0.02f);
		store.RecordPurchase ("full");
		// Ten simulated seconds give the manager frames in which to notice the purchase; nothing
		// is asserted in between.
		Run (10);
		Assert.True (EditionManagerInterface.isUnlocked);
		Assert.True (unlocked.activeSelf && !locked.activeSelf);
		Assert.DoesNotContain ("iapManager is NULL", log.ToString ());
	}

	[Fact]
	public void EditionForceUnlocksAndKeepsPollingPastErrors ()
	{
		// forceUnlockedEdition alone unlocks within one frame, with no store and no item ID.
		Make<EditionManager> ("forced", e => e.forceUnlockedEdition = true);
		Run (0.02f);
		Assert.True (EditionManagerInterface.isUnlocked);
		Host.Reset ();
		// Neither manager has a store, and the second has no unlockItemID either, so each path
		// logs its own error.
		Make<EditionManager> ("no store", e => e.unlockItemID = "full");
		Make<EditionManager> ("no id");
		Run (0.5f);
		Assert.False (EditionManagerInterface.isUnlocked);
		Assert.Contains ("Error: EditionManager ERROR: iapManager could not be found", log.ToString ());
		// Split count minus one counts occurrences: two managers each log "iapManager is NULL"
		// once, giving three pieces and a count of 2.
		Assert.Equal (2, log.ToString ().Split ("iapManager is NULL").Length - 1);
		// More than two pieces means the missing-ID message repeated across the 0.5 s of frames,
		// so that check keeps running after its first failure.
		Assert.True (log.ToString ().Split ("unlockedItemID not defined").Length > 2);
		// The static ForceUnlock takes effect at once, with no frame run.
		EditionManager.ForceUnlock ();
		Assert.True (EditionManagerInterface.isUnlocked);
	}

	/// <summary>
	/// Builds the objects LifeManager looks up by name, then makes LifeManager last so they already
	/// exist when it activates. The overlay's MoveTo target y of 18 is its hidden position. It
	/// returns the lives text for assertions.
	/// </summary>
	static TextMesh Lives ()
	{
		TextMesh text = new GameObject ("Lives Text").AddComponent<TextMesh> ();
		new GameObject ("Delay Text").AddComponent<GUIText> ();
		new GameObject ("GoButton");
		GameObject overlay = new GameObject ("GameOverOverlay");
		overlay.AddComponent<MoveTo> ().targetPosition = new Vector3 (0, 18, 0);
		// These children live under the overlay because the tests reach them through
		// overlay.transform.Find.
		foreach (string name in new[] { "ConnectText", "ExtraLivesButton", "InfiniteLivesButton" })
			Child (name, overlay.transform);
		Make<LifeManager> ("lives");
		return text;
	}

	[Fact]
	public void LivesRunOutShowTheOverlayAndComeBack ()
	{
		TextMesh text = Lives ();
		GameObject overlay = GameObject.Find ("GameOverOverlay"), delay = GameObject.Find ("Delay Text"), go = GameObject.Find ("GoButton");
		Run (0.02f);
		Assert.Equal ("Lives : 3", text.text);
		for (int life = 0; life < 4; life ++)
			LifeManager.DecrementLives ();
		Assert.Equal (1, PlayerPrefs.GetInt ("LifeCount"));
		// The text reads 0 only after a frame, so the display is refreshed in the frame loop
		// rather than by DecrementLives.
		Run (0.02f);
		Assert.Equal ("Lives : 0", text.text);
		Assert.True (overlay.activeSelf && overlay.transform.Find ("ConnectText").gameObject.activeSelf);
		Assert.Equal (Vector3.zero, overlay.GetComponent<MoveTo> ().targetPosition);
		// The prefix "14:5" matches a countdown just under fifteen minutes, such as 14:59, begun
		// when the lives ran out.
		Assert.StartsWith ("More lives timer: 14:5", delay.guiText.text);
		Assert.False (go.activeSelf);
		// Once IAP is marked initialized, the next frame swaps ConnectText for the purchase
		// buttons.
		EditionManagerInterface.isIapInitialized = true;
		Run (0.02f);
		Assert.True (overlay.transform.Find ("InfiniteLivesButton").gameObject.activeSelf && !overlay.transform.Find ("ConnectText").gameObject.activeSelf);
		// Adding two lives from zero moves the overlay back to y 18, shows GoButton and hides the
		// delay text.
		LifeManager.AddLives (2);
		Run (0.02f);
		Assert.Equal ("Lives : 2", text.text);
		Assert.Equal (18, overlay.GetComponent<MoveTo> ().targetPosition.y);
		Assert.True (go.activeSelf && !delay.activeSelf);
		// After the edition unlocks, the lives text is emptied on the next frame.
		EditionManager.ForceUnlock ();
		Run (0.02f);
		Assert.Equal (string.Empty, text.text);
	}

	[Fact]
	public void LivesRestoreFromSavedCountAndTime ()
	{
		PlayerPrefs.SetInt ("LifeCount", 3);
		PlayerPrefs.SetString ("LCTime", DateTime.Now.AddMinutes (-1).ToString ());
		TextMesh text = Lives ();
		Run (0.02f);
		Assert.Equal ("Lives : 2", text.text);
		Host.Reset ();
		PlayerPrefs.SetInt ("LifeCount", 1);
		// A stamp fifteen minutes minus one second back leaves the refill one second away.
		PlayerPrefs.SetString ("LCTime", DateTime.Now.AddMinutes (-15).AddSeconds (1).ToString ());
		text = Lives ();
		Run (0.02f);
		Assert.Equal ("Lives : 0", text.text);
		// The manager compares against DateTime.Now, which simulated frames do not advance, so a
		// real 1.1 s sleep is needed to cross the fifteen-minute mark; the lives then read 3 and
		// the overlay hides.
		System.Threading.Thread.Sleep (1100);
		Run (0.04f);
		Assert.Equal ("Lives : 3", text.text);
		Assert.Equal (18, GameObject.Find ("GameOverOverlay").GetComponent<MoveTo> ().targetPosition.y);
	}

	[Fact]
	public void CheckinManagerLoadsProcedureOnNextAndTitleOnEscape ()
	{
		// The loader is created by the load callback, only for CheckinScene, with two procedure
		// names.
		Host.onLevelLoad = level => { if (level == "CheckinScene") Make<LevelLoaderScript> ("loader", l => l.procedureLevelNames = new[] { "Ear", "Eye" }); };
		Application.LoadLevel ("CheckinScene");
		Run (0.02f);
		CheckinManager checkin = Make<CheckinManager> ("checkin");
		Run (0.02f);
		// BACK leaves the level unchanged; only NEXT and Escape navigate.
		checkin.anyUIButtonClick ("BACK", null);
		Run (0.02f);
		Assert.Equal ("CheckinScene", Application.loadedLevelName);
		// CheckinManager.instance is static and reaches the manager made above; NEXT loads the
		// first procedure, "Ear".
		CheckinManager.instance.anyUIButtonClick ("NEXT", null);
		Run (0.02f);
		Assert.Equal ("Ear", Application.loadedLevelName);
		// Selecting index 1 makes the next NEXT load "Eye".
		LevelLoaderScript.instance.SetLevelData (1);
		// This load fires the callback again and makes a second loader, yet only one
		// LevelLoaderScript is asserted to remain.
		Application.LoadLevel ("CheckinScene");
		Run (0.02f);
		Make<CheckinManager> ("checkin").anyUIButtonClick ("NEXT", null);
		Run (0.02f);
		Assert.Equal ("Eye", Application.loadedLevelName);
		Assert.Single (UnityEngine.Object.FindObjectsOfType<LevelLoaderScript> ());
		Make<CheckinManager> ("checkin");
		Host.PressKey (KeyCode.Escape);
		Run (0.02f);
		Assert.Equal ("TitleScene", Application.loadedLevelName);
	}

	/// <summary>
	/// Gives each of the four parts three 1x1 textures named after the part plus an index, such as
	/// eye0 to eye2, so the assertions can tell by name which frame is shown.
	/// </summary>
	static Character Patient ()
	{
		return Make<Character> ("patient", c => {
			Func<string, Texture2D[]> textures = name => Enumerable.Range (0, 3).Select (i => new Texture2D (1, 1) { name = name + i }).ToArray ();
			c.body = textures ("body"); c.dress = textures ("dress"); c.hair = textures ("hair"); c.eye = textures ("eye");
			c.body_ = Child ("b", c.transform); c.dress_ = Child ("d", c.transform); c.hair_ = Child ("h", c.transform); c.eye_ = Child ("e", c.transform);
			foreach (GameObject part in new[] { c.body_, c.dress_, c.hair_, c.eye_ })
				part.AddComponent<Renderer> ();
			c.dirtPatches = Child ("dirt", c.transform);
		});
	}

	[Fact]
	public void CharacterKeepsItsLookAcrossLevelsAndBlinks ()
	{
		// The loader exists before the character, which is then registered as
		// LevelLoaderScript.instance.character.
		Make<LevelLoaderScript> ("loader");
		Character first = Patient ();
		Run (0.02f);
		Texture body = first.body_.renderer.material.mainTexture;
		// The chosen body texture is kept in the static GameProperties.body, which outlives the
		// level load below.
		Assert.Same (body, GameProperties.body);
		Assert.Same (first.gameObject, LevelLoaderScript.instance.character);
		Application.LoadLevel ("Exam");
		Run (0.02f);
		Make<LevelLoaderScript> ("loader");
		Character later = Patient ();
		Run (0.02f);
		// The second patient takes the stored body and hair instead of choosing anew, and starts
		// with its dirt patches hidden.
		Assert.Same (body, later.body_.renderer.material.mainTexture);
		Assert.Same (GameProperties.hair, later.hair_.renderer.material.mainTexture);
		Assert.False (later.dirtPatches.activeSelf);
		// A name is appended only when it differs from the last one, so repeated frames collapse
		// and the string records the blink order.
		string blinks = "";
		for (int frame = 0; frame < 200; frame ++) {
			Host.Frame ();
			Texture eye = later.eye_.renderer.material.mainTexture;
			// Unity's bool conversion skips frames where no eye texture is set.
			if (eye && !blinks.EndsWith (eye.name))
				blinks += eye.name;
		}
		Assert.Equal ("eye1eye2eye1eye0", blinks);
	}

	[Fact]
	public void ColorSwitcherColorsMatchingMaterialsAndChildren ()
	{
		Color[] colors = { Color.black, Color.white, new Color (1, 0, 0) };
		Texture[] textures = { new Texture2D (1, 1), new Texture2D (1, 1) };
		ColorSwitcher switcher = Make<ColorSwitcher> ("s", s => {
			// Index 1 is forced at start, so white and textures[1] are applied. Only "Paint
			// (Instance)" matches the name "Paint"; Glass stays untouched and never gains _Color.
			s.colorArray = colors; s.textureArray = textures; s.targetMaterialNames = new[] { "Paint" }; s.forceColorIndexAtStart = 1;
			Material[] materials = s.gameObject.AddComponent<Renderer> ().materials = new[] { new Material { name = "Paint (Instance)" }, new Material { name = "Glass" } };
			// Setting _TintColor gives the material that property, which is then expected to turn
			// white along with the main color.
			materials [0].SetColor ("_TintColor", Color.black);
			GameObject child = Child ("c", s.transform);
			child.AddComponent<GUITexture> ();
			child.AddComponent<GUIText> ();
		});
		Run (0.02f);
		Material paint = switcher.renderer.materials [0], glass = switcher.renderer.materials [1];
		Assert.Equal (Color.white, paint.color);
		Assert.Equal (Color.white, paint.GetColor ("_TintColor"));
		Assert.Same (textures [1], paint.mainTexture);
		Assert.False (glass.HasProperty ("_Color"));
		Assert.Equal (Color.white, switcher.transform.GetChild (0).guiText.color);
		// With three colors, two increments from index 1 wrap to 0: 1 to 2, then 2 to 0, which
		// also sends textures[0] to the child GUITexture.
		switcher.Increment ();
		switcher.Increment ();
		Assert.Equal (0, switcher.currentColorIndex);
		Assert.Same (textures [0], switcher.transform.GetChild (0).guiTexture.texture);
		switcher.applyToChildren = false;
		switcher.targetMaterialNames = new string[0];
		// With an empty name list, index 2 colors the Glass material too. Paint keeps textures[0],
		// and because applyToChildren is off, the child text keeps index 0's black.
		switcher.SwitchColor (2);
		Assert.Equal (colors [2], glass.color);
		Assert.Same (textures [0], paint.mainTexture);
		Assert.Equal (Color.black, switcher.transform.GetChild (0).guiText.color);
	}

	[Fact]
	public void ColorSwitcherRandomizesAtStart ()
	{
		// The random pick can't be predicted, so the check only ties the applied color to
		// whichever index was chosen.
		ColorSwitcher switcher = Make<ColorSwitcher> ("s", s => { s.colorArray = new[] { Color.black, Color.white }; s.randomizeColorAtStart = true; s.gameObject.AddComponent<Renderer> (); });
		Run (0.02f);
		Assert.Equal (switcher.colorArray [switcher.currentColorIndex], switcher.renderer.material.color);
	}
}
