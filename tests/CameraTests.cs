/*
 * Checks CameraFollowSmooth, CameraHelper and TouchSlide in the Host's simulated scene. Positions
 * come from letting the camera settle, or from a mouse or touch drag fed over two frames.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Scene
{
	[Fact]
	public void CameraFollowSmoothReachesItsPlaceInEachModeAndLooksAtTarget ()
	{
		var modes = new[] { CameraFollowSmooth.FollowMode.OpenRotation, CameraFollowSmooth.FollowMode.BiasX, CameraFollowSmooth.FollowMode.BiasZ };
		var places = new[] { new Vector3 (0, 6, -10), new Vector3 (0, 6, -10), new Vector3 (-10, 6, 0) };
		for (int index = 0; index < modes.Length; index ++) {
			Transform target = new GameObject ("t").transform;
			target.position = new Vector3 (0, 1, 0);
			CameraFollowSmooth follow = Make<CameraFollowSmooth> ("c", c => {
				// The look point is target (0, 1, 0) plus offset (0, 2, 0), so each settled camera
				// faces (0, 3, 0).
				c.transform.position = new Vector3 (0, 0, -1); c.target = target; c.followMode = modes [index]; c.lookAtOffset = new Vector3 (0, 2, 0);
				c.updateTiming = index == 1 ? CameraFollowSmooth.UpdateTiming.Fixed : CameraFollowSmooth.UpdateTiming.Late;
			});
			Run (8);
			Near (places [index], follow.transform.position);
			Near ((new Vector3 (0, 3, 0) - places [index]).normalized, follow.transform.forward);
		}
	}

	[Fact]
	public void CameraFollowSmoothPushesHeightOutOfTheAvoidBand ()
	{
		Transform target = new GameObject ("t").transform;
		CameraFollowSmooth below = Make<CameraFollowSmooth> ("b", c => { c.target = target; c.avoidHeight = 5.2f; c.avoidRange = 1; c.followMode = CameraFollowSmooth.FollowMode.BiasX; });
		CameraFollowSmooth above = Make<CameraFollowSmooth> ("a", c => { c.target = target; c.avoidHeight = 4.4f; c.avoidRange = 1; c.followMode = CameraFollowSmooth.FollowMode.BiasZ; });
		Run (0.02f);
		// The expected heights are the band's edges: 5.2 - 1 = 4.2 and 4.4 + 1 = 5.4.
		Assert.Equal (4.2f, below.transform.position.y, 3);
		Assert.Equal (5.4f, above.transform.position.y, 3);
	}

	[Fact]
	public void CameraHelperFitsLengthToScreenWidth ()
	{
		Host.SetScreen (800, 400);
		// The 800 / 400 aspect doubles the tangent of the horizontal half-angle, giving 5 / tan
		// 30° / 2.
		Assert.Equal (5 / Mathf.Tan (30 * Mathf.Deg2Rad) / 2, CameraHelper.GetDistanceToFitLength (60, 10), 4);
	}

	[Fact]
	public void TouchSlideMovesOppositeToMouseAndTouchDrags ()
	{
		TouchSlide slide = Make<TouchSlide> ("s", s => s.gameObject.AddComponent<MoveTo> ());
		Host.SetMouse (new Vector3 (500, 300, 0), true);
		Host.Frame ();
		Host.SetMouse (new Vector3 (628, 300, 0), true);
		Host.Frame ();
		// A 128 pixel drag right moves 7.5 units toward -x and turns MoveTo off; a 128 pixel drag
		// up moves 7.5 toward -z.
		Near (new Vector3 (-7.5f, 0, 0), slide.transform.position);
		Assert.False (slide.GetComponent<MoveTo> ().enabled);
		Host.SetMouse (Vector3.zero, false);
		Host.SetTouches (new Touch { position = new Vector2 (0, 100), phase = TouchPhase.Began });
		Host.Frame ();
		Host.SetTouches (new Touch { position = new Vector2 (0, 228), phase = TouchPhase.Moved });
		Host.Frame ();
		Near (new Vector3 (-7.5f, 0, -7.5f), slide.transform.position);
	}

	[Fact]
	public void TouchSlideClampsToMinAndMax ()
	{
		TouchSlide slide = Make<TouchSlide> ("s", s => { s.min = new Vector3 (-2, 0, -3); s.max = new Vector3 (2, 0, 3); });
		Host.SetTouches (new Touch { position = new Vector2 (1000, 0), phase = TouchPhase.Began });
		Host.Frame ();
		Host.SetTouches (new Touch { position = new Vector2 (0, 1000), phase = TouchPhase.Moved });
		Host.Frame ();
		// Dragging 1000 pixels left and up pushes toward +x and -z, so the result is clamped to
		// max.x 2 and min.z -3.
		Near (new Vector3 (2, 0, -3), slide.transform.position);
	}
}
