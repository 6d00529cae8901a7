/*
 * Checks CameraFade, CinematicController, LoadWithIndicator, TalkBubble and DialogController. Each
 * test advances the Host's clock with Run, then reads the overlay alpha, drawn GUI, text meshes or
 * loaded level. The dialog helpers register a bubble and a character prefab as assets. Said then
 * reads the line each spawned character shows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FadeTests : Scene
{
	static float Alpha { get { return Object.FindObjectOfType<CameraFade> ().currentScreenOverlayColor.a; } }

	[Fact]
	public void CameraFadeInTakesAlphaToZeroDrawsAndCallsBack ()
	{
		bool finished = false;
		// Half-way through a 1 s fade in, alpha is near 0.5, and the overlay rectangle reaches 10
		// pixels past the top-left corner.
		CameraFade.StartAlphaFade (Color.black, true, 1, 0, () => finished = true);
		Run (0.5f);
		Assert.InRange (Alpha, 0.45f, 0.55f);
		Assert.Equal (new Rect (-10, -10, 1034, 778), Host.guiDrawn.Single ().position);
		Run (0.6f);
		Assert.True (finished);
		Assert.Equal (0, Alpha);
		Assert.Empty (Host.guiDrawn);
		finished = false;
		// A zero duration holds the colour's 0.6 alpha. Later fades pass no callback, so finished
		// stays false.
		CameraFade.StartAlphaFade (new Color (0, 0, 0, 0.6f), true, 0);
		Run (1);
		Assert.Equal (0.6f, Alpha, 3);
		CameraFade.StartAlphaFade (Color.black, true, 0.2f);
		Run (0.4f);
		Assert.False (finished);
	}

	[Fact]
	public void CameraFadeOutClearsCamerasThenCallsBack ()
	{
		Camera camera = Make<Camera> ("cam");
		float alphaAtFinish = -1;
		Color red = new Color (1, 0, 0);
		// At 0.3 s of a 0.5 s fade out, alpha is near 0.6. At the end the cameras clear to solid
		// red and render no layers, and the callback already sees alpha 0.
		CameraFade.StartAlphaFade (red, false, 0.5f, 0, () => alphaAtFinish = Alpha);
		Run (0.3f);
		Assert.InRange (Alpha, 0.5f, 0.7f);
		Run (0.4f);
		Assert.Equal (CameraClearFlags.SolidColor, camera.clearFlags);
		Assert.Equal (red, camera.backgroundColor);
		Assert.Equal (0, camera.cullingMask);
		Assert.Equal (0, alphaAtFinish);
	}

	[Fact]
	public void CameraFadeDelaysZeroDurationAndRestartsAtOnce ()
	{
		// A zero-duration fade sets the overlay colour at once, without a frame.
		CameraFade.StartAlphaFade (Color.white, true, 0);
		Assert.Equal (Color.white, Object.FindObjectOfType<CameraFade> ().currentScreenOverlayColor);
		// Alpha stays 1 through the 0.5 s delay and is near 0.5 halfway through the fade.
		CameraFade.StartAlphaFade (Color.black, true, 1, 0.5f);
		Run (0.4f);
		Assert.Equal (1, Alpha);
		Run (0.6f);
		Assert.InRange (Alpha, 0.4f, 0.6f);
		// The second call replaces the pending fade at once instead of waiting out its 5 s delay.
		CameraFade.StartAlphaFade (Color.black, true, 1, 5);
		CameraFade.StartAlphaFade (Color.black, false, 1);
		Run (0.5f);
		Assert.InRange (Alpha, 0.45f, 0.55f);
	}

	public class Recorder : MonoBehaviour
	{
		public List<string> got = new List<string> ();
		/// <summary>
		/// Records each message with Time.time to two decimals, timing when each scene starts and
		/// ends.
		/// </summary>
		void StartCinematic () { got.Add ("Start " + Time.time.ToString ("F2")); }
		void EndCinematic () { got.Add ("End " + Time.time.ToString ("F2")); }
	}

	[Fact]
	public void CinematicPlaysEachCameraWithFadesThenLoadsWithIndicator ()
	{
		Recorder[] cameras = { Make<Recorder> ("cam0"), Make<Recorder> ("cam1") };
		Make<CinematicController> ("cinematic", c => {
			c.LevelNameToLoadOnFinish = "TitleScene";
			c.sceneArray = new[] {
				new CinematicController.CinematicScene { camera = cameras [0].gameObject, sceneDuration = 1, fadeInDuration = 0.5f, fadeOutDuration = 0.3f },
				new CinematicController.CinematicScene { camera = cameras [1].gameObject, sceneDuration = 1 } };
		});
		Run (0.02f);
		Assert.False (cameras [1].gameObject.activeSelf);
		// Scene 0 starts at 0.02 s, so at 0.26 s its 0.5 s fade in is 0.24 s along, alpha about
		// 0.52. Its 0.3 s fade out starts at 0.72 s, so alpha is above zero at 0.9 s.
		Run (0.24f);
		Assert.InRange (Alpha, 0.4f, 0.6f);
		Run (0.64f);
		Assert.True (Alpha > 0);
		Run (0.2f);
		Assert.Equal (new[] { "Start 0.02", "End 1.02" }, cameras [0].got);
		Assert.Equal (new[] { "Start 1.02" }, cameras [1].got);
		Assert.True (cameras [1].gameObject.activeSelf && !cameras [0].gameObject.activeSelf);
		// Scene 1 ends at 2.02 s, so by 2.2 s the finish level is loaded.
		Run (1.1f);
		Assert.Equal ("TitleScene", Application.loadedLevelName);
	}

	[Fact]
	public void LoadWithIndicatorShowsIndicatorUntilLoadedWithOneKeptObject ()
	{
		LoadWithIndicator.Load ("A");
		Assert.True (Host.isActivityIndicatorShown);
		Run (0.02f);
		Assert.Equal ("A", Application.loadedLevelName);
		Assert.False (Host.isActivityIndicatorShown);
		LoadWithIndicator.Load ("B");
		Run (0.02f);
		Assert.Equal ("B", Application.loadedLevelName);
		Assert.Single (Object.FindObjectsOfType<LoadWithIndicator> ());
	}

	static TalkBubble Bubble (System.Action<TalkBubble> setup = null)
	{
		return Make<TalkBubble> ("bubble", b => {
			// The nested initializer parents the new object's transform, making BubbleText a child
			// of the bubble.
			new GameObject ("BubbleText") { transform = { parent = b.transform } }.AddComponent<TextMesh> ();
			setup?.Invoke (b);
		});
	}

	[Fact]
	public void TalkBubbleCyclesWrappedTextInColor ()
	{
		// "one two " fills the 8 character limit, so "three" starts a new line; words keep a
		// trailing space and lines end with a newline.
		TalkBubble bubble = Bubble (b => { b.textArray = new[] { "one two three", "four" }; b.textDisplayDuration = 1; b.textWrapLimit = 8; b.textColor = Color.white; });
		TextMesh text = bubble.transform.Find ("BubbleText").GetComponent<TextMesh> ();
		Run (0.02f);
		Assert.Equal ("one two \nthree \n", text.text);
		Assert.Equal (Color.white, text.color);
		Run (1.02f);
		Assert.Equal ("four \n", text.text);
		Run (1.02f);
		Assert.Equal ("one two \nthree \n", text.text);
	}

	DialogController Dialog (bool loop, GameObject shown = null)
	{
		TalkBubble bubble = Bubble ();
		Host.RegisterAsset ("p/Bubble", bubble.gameObject);
		GameObject doctor = Prefab<Collider> ("p/Doctor", c => c.size = new Vector3 (1, 2, 1)).gameObject;
		return Make<DialogController> ("dialog", d => {
			d.talkBubble = bubble; d.startDelay = 1; d.textDisplayDuration = 1; d.nextSceneToLoad = "Exam"; d.loopDialog = loop;
			d.characters = new[] {
				new DialogController.Character { characterPrefab = doctor },
				new DialogController.Character { characterPrefab = doctor, position = new Vector3 (5, 0, 0), rotation = new Vector3 (0, 180, 0) } };
			d.dialogArray = new[] {
				new DialogController.Dialog { characterIndex = 0, text = "Hello", objectToActivate = shown },
				new DialogController.Dialog { characterIndex = 1, text = "Hi doctor" } };
		});
	}

	static string Said (int index)
	{
		Transform bubble = Object.FindObjectsOfType<Collider> () [index].transform.Find ("TalkBubble");
		// Null means the speaker's bubble is inactive, that is, the character is silent.
		return bubble.gameObject.activeSelf ? bubble.Find ("BubbleText").GetComponent<TextMesh> ().text.Trim () : null;
	}

	[Fact]
	public void DialogShowsEachLineInItsSpeakersBubbleThenFadesToNextScene ()
	{
		GameObject shown = new GameObject ("shown");
		shown.SetActive (false);
		Dialog (false, shown);
		Run (0.02f);
		Transform nurse = Object.FindObjectsOfType<Collider> () [1].transform;
		Near (new Vector3 (5, 1, 0), nurse.Find ("TalkBubble").position);
		Assert.Equal (180, nurse.eulerAngles.y, 3);
		Assert.Null (Said (0));
		// With a 1 s start delay and 1 s per line, the doctor speaks from 1 s, the nurse from 2 s,
		// and by 6.52 s the next scene is loaded.
		Run (1.5f);
		Assert.Equal ("Hello", Said (0));
		Assert.Null (Said (1));
		Assert.True (shown.activeSelf);
		Run (1);
		Assert.Null (Said (0));
		Assert.Equal ("Hi doctor", Said (1));
		Run (4);
		Assert.Equal ("Exam", Application.loadedLevelName);
		// For each frame length, loading Ward builds a dialog that loads Home, and each level must
		// load exactly once, in order.
		foreach (float frameTime in new[] { 1 / 50f, 1 / 30f, 1 / 20f }) {
			Host.Reset ();
			List<string> loaded = new List<string> ();
			Host.onLevelLoad = level => { loaded.Add (level); if (level == "Ward") Dialog (false).nextSceneToLoad = "Home"; };
			Dialog (false).nextSceneToLoad = "Ward";
			Run (20, frameTime);
			Assert.Equal (new[] { "Ward", "Home" }, loaded);
		}
	}

	[Fact]
	public void DialogLoopsOrSkips ()
	{
		DialogController dialog = Dialog (true);
		// Looping, the lines keep alternating, so the doctor speaks again at 5.5 s and no level
		// loads until Skip.
		Run (5.5f);
		Assert.Equal ("Hello", Said (0));
		Run (3);
		Assert.Equal (string.Empty, Application.loadedLevelName);
		dialog.Skip ();
		Run (1.2f);
		Assert.Equal ("Exam", Application.loadedLevelName);
	}
}
