/*
 * Checks ButtonIn3D, MoreGamesButton and PauseManager in the Host's simulated scene. Each test
 * builds objects with Make or Button3D and drives them with Host.SetMouse, SetTouches or
 * SetButton. It then reads button state at once or advances the clock with Run before asserting.
 * Within a test, all 3D buttons share the one camera that Button3D makes, so every pixel follows
 * the mapping described at Button3D.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ButtonTests : Scene
{
	// A 200 x 200 screen seen from z = -10 with a 90 degree view: pixel p is world p / 10 - 10 on the z = 0 plane.
	static ButtonIn3D Button3D (string name, System.Action<ButtonIn3D> setup = null)
	{
		// Only the first call in a test makes the camera; later buttons reuse Camera.main.
		if (!Camera.main) {
			Host.SetScreen (200, 200);
			Make<Camera> ("cam", c => { c.fieldOfView = 90; c.transform.position = new Vector3 (0, 0, -10); });
		}
		// The 2 x 2 collider spans world x and y from -1 to 1, which is pixels 90 to 110 on both
		// axes at z = 0.
		return Make<ButtonIn3D> (name, b => { b.gameObject.AddComponent<Collider> ().size = new Vector3 (2, 2, 1); b.inputCamera = Camera.main; setup?.Invoke (b); });
	}

	static void Press (float x, float y) { Host.SetMouse (new Vector3 (x, y, 0), true); }

	[Fact]
	public void ButtonIn3DTapsOncePerPressOnItsCollider ()
	{
		ButtonIn3D button = Button3D ("b");
		// Pixel (20, 20) is world (-8, -8), outside; (105, 95) is (0.5, -0.5), inside, and it taps
		// only once per press while staying held.
		Press (20, 20);
		Assert.False (button.IsHeld ());
		Press (105, 95);
		Assert.True (button.IsTapped ());
		Assert.False (button.IsTapped ());
		Assert.True (button.IsHeld ());
		Host.SetMouse (Vector3.zero, false);
		Assert.False (button.IsTapped ());
		Host.SetTouches (new Touch { position = new Vector2 (95, 105) });
		Assert.True (button.IsTapped ());
	}

	[Fact]
	public void ButtonIn3DIgnoresTransparentAndScreenButtonPressesAndTakesMappedKeys ()
	{
		// Alpha 0 on the material makes a button ignore presses, while the keyed button at the
		// same spot takes pixel (100, 100).
		ButtonIn3D faded = Button3D ("f", b => b.gameObject.AddComponent<Renderer> ().material.color = new Color (1, 1, 1, 0));
		ButtonIn3D keyed = Button3D ("k", b => b.keyMappingName = "Fire");
		Press (100, 100);
		Assert.False (faded.IsHeld ());
		Assert.True (keyed.IsHeld ());
		// The inset 90..110 covers the press point, so this screen button takes the press from the
		// 3D button.
		Make<Button> ("screen", s => s.gameObject.AddComponent<GUITexture> ().pixelInset = new Rect (90, 90, 20, 20));
		Assert.False (keyed.IsHeld ());
		Host.SetMouse (Vector3.zero, false);
		Host.SetButton ("Fire", true);
		Assert.True (keyed.IsHeld ());
	}

	[Fact]
	public void ButtonIn3DDragsOneAtATimeKeepingGripAndPins ()
	{
		// Both buttons overlap at the origin and pixel (105, 100) is world (0.5, 0), yet only this
		// one is expected to move.
		ButtonIn3D dragged = Button3D ("d", b => { b.isDragable = true; b.gameObject.AddComponent<Rigidbody> (); });
		ButtonIn3D other = Button3D ("o", b => b.isDragable = true);
		Press (105, 100);
		Run (0.02f);
		Press (135, 120);
		Run (0.02f);
		// Pixel (135, 120) is world (3.5, 2), and the centre lands at (3, 2) because the 0.5 grip
		// offset is kept.
		Near (new Vector3 (3, 2, 0), dragged.transform.position);
		Assert.False (dragged.rigidbody.useGravity);
		Near (Vector3.zero, other.transform.position);
		Host.SetMouse (Vector3.zero, false);
		Run (0.02f);
		Assert.True (dragged.rigidbody.useGravity);
		Press (50, 150);
		dragged.PinToInput ();
		Near (new Vector3 (-5, 5, 0), dragged.transform.position);
		Collider box = dragged.collider;
		// The collider now spans x -6..-4 and y 4..6, and the XY check ignores z, so z = 50 still
		// counts.
		Assert.True (ButtonIn3D.IsInside (box, new Vector3 (-5.5f, 5.5f, 0)));
		Assert.False (ButtonIn3D.IsInside (box, new Vector3 (-5, 7, 0)));
		Assert.True (ButtonIn3D.IsWorldPointInColliderXY (box, new Vector3 (-4.2f, 4.2f, 50)));
		Assert.False (ButtonIn3D.IsWorldPointInColliderXY (box, new Vector3 (-3.9f, 5, 0)));
		Host.SetMouse (Vector3.zero, false);
		Run (0.02f);
		// At z = 5 the button is 15 units from the camera, so one pixel is 0.15 units: 140 maps to
		// x 6, 160 to 9 and 120 to 3.
		ButtonIn3D far = Button3D ("far", b => { b.isDragable = true; b.transform.position = new Vector3 (6, 0, 5); });
		Press (140, 100);
		Run (0.02f);
		Press (160, 100);
		Run (0.02f);
		Near (new Vector3 (9, 0, 5), far.transform.position);
		Press (120, 100);
		far.PinToInput ();
		Near (new Vector3 (3, 0, 5), far.transform.position);
	}

	static MoreGamesButton MoreGames (string model)
	{
		Host.SetDeviceModel (model);
		return Make<MoreGamesButton> ("more", m => {
			m.gameObject.AddComponent<GUITexture> ().pixelInset = new Rect (0, 0, 100, 100);
			m.gameObject.AddComponent<Button> ();
		});
	}

	[Fact]
	public void MoreGamesButtonOpensStoreAndShowsHintWhileHeld ()
	{
		MoreGames ("Kindle");
		Press (50, 50);
		Run (0.04f);
		Assert.Contains ("OpenURL http://www.amazon.com/", log.ToString ());
		Assert.StartsWith ("Parents Only:", Host.guiDrawn.Last ().text);
		Host.SetMouse (Vector3.zero, false);
		Run (0.02f);
		Assert.Empty (Host.guiDrawn);
	}

	[Fact]
	public void MoreGamesButtonPicksOtherStoreAndLeavesAmazonTV ()
	{
		MoreGamesButton.ShowMoreGames ();
		MoreGames ("BN LLC Nook");
		Run (0.02f);
		MoreGamesButton.ShowMoreGames ();
		Assert.Contains ("OpenURL http://www.barnesandnoble.com/", log.ToString ());
		MoreGamesButton tv = MoreGames ("Amazon AFTB");
		Run (0.02f);
		// A destroyed object converts to false, so this checks that the button removed itself for
		// this model string.
		Assert.False (tv);
	}

	PauseManager Pause ()
	{
		Make<Button> ("PauseButton", b => b.gameObject.AddComponent<GUITexture> ().pixelInset = new Rect (0, 0, 100, 100));
		PauseManager manager = Make<PauseManager> ("pause");
		Run (0.02f);
		// Find sees only objects active in the hierarchy, so null means the pause button was
		// deactivated or destroyed.
		Assert.False (GameObject.Find ("PauseButton"));
		return manager;
	}

	[Fact]
	public void PauseManagerPausesOnTapAndTapToContinueRestoresSpeed ()
	{
		Pause ();
		PauseManager.isPauseButtonEnabled = true;
		Time.timeScale = 0.5f;
		Press (50, 50);
		Run (0.02f);
		Assert.True (PauseManager.IsPaused);
		Assert.Equal (0, Time.timeScale);
		Host.SetMouse (Vector3.zero, false);
		// Once paused, the prompt is the only GUI drawn, and any press resumes at the saved 0.5
		// scale.
		Run (0.6f);
		Assert.Equal ("tap to continue", Host.guiDrawn.Single ().text);
		Press (512, 384);
		Run (0.02f);
		Assert.False (PauseManager.IsPaused);
		Assert.Equal (0.5f, Time.timeScale);
	}

	[Fact]
	public void PauseManagerPausesOnFocusAfterStartAndRestoresSpeedOnDestroy ()
	{
		PauseManager manager = Pause ();
		Time.timeScale = 2;
		manager.gameObject.SendMessage ("OnApplicationFocus", true);
		Assert.True (PauseManager.IsPaused);
		Object.Destroy (manager.gameObject);
		Run (0.02f);
		Assert.Equal (2, Time.timeScale);
	}
}
