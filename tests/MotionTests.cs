/*
 * Checks motion components against closed-form values after simulated time, stepped by Run in 0.02
 * s frames. Near compares vectors within 0.01, and scalar asserts use two or three decimal places.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MotionTests : Scene
{
	[Fact]
	public void WobbleSwingsEachAxisBySine ()
	{
		// Each axis follows magnitude times sine of rate times time; after 1 s, x is 10·sin 2 ≈
		// 9.09, y stays 0 and z is 30·sin 1 ≈ 25.24.
		Wobble wobble = Make<Wobble> ("w", w => { w.rotationMagnitude = new Vector3 (10, 0, 30); w.rotationRate = new Vector3 (2, 0, 1); });
		Run (1);
		Vector3 angles = wobble.transform.localEulerAngles;
		Assert.Equal (10 * Mathf.Sin (2), angles.x, 2);
		Assert.Equal (0, angles.y, 2);
		Assert.Equal (30 * Mathf.Sin (1), angles.z, 2);
	}

	[Fact]
	public void OscillateSwingsRotationAndScaleAndResets ()
	{
		Oscillate o = Make<Oscillate> ("o", x => {
			// Turning off the random offset starts every wave at phase zero, so values are
			// predictable.
			x.randomizeOffset = false;
			x.oscillationAmount = new Vector3 (10, 0, 0); x.oscillationRate = new Vector3 (1, 0, 0);
			x.scaleAmount = new Vector3 (0.5f, 0, 0); x.scaleRate = new Vector3 (2, 0, 0);
			x.positionAmount = new Vector3 (-1, 0, 0); x.positionRate = Vector3.one;
			x.transform.eulerAngles = new Vector3 (0, 30, 0); x.transform.localScale = new Vector3 (2, 2, 2);
		});
		Run (1);
		// The swing is added to the starting rotation: x becomes 10·sin 1 ≈ 8.41 while y keeps its
		// 30.
		Near (new Vector3 (10 * Mathf.Sin (1), 30, 0), o.transform.eulerAngles);
		// Scale multiplies the base 2 by 1 + 0.5·sin 2 ≈ 1.455, giving about 2.91 on x only.
		Near (new Vector3 (2 * (1 + Mathf.Sin (2) * 0.5f), 2, 2), o.transform.localScale);
		// The negative position amount leaves the object at the origin.
		Near (Vector3.zero, o.transform.position);
		// Reset returns rotation and scale to their values at start.
		o.Reset ();
		Near (new Vector3 (0, 30, 0), o.transform.eulerAngles);
		Near (new Vector3 (2, 2, 2), o.transform.localScale);
	}

	[Fact]
	public void OscillateMovesOnlyWithPositiveAmountAndResetsOnlyAfterRunning ()
	{
		Oscillate o = Make<Oscillate> ("o", x => { x.randomizeOffset = false; x.positionAmount = new Vector3 (0, 2, 0); x.positionRate = new Vector3 (0, 1, 0); });
		o.transform.localScale = new Vector3 (3, 3, 3);
		// Reset before any frame has run leaves the scale of 3 set after Make untouched.
		o.Reset ();
		Assert.Equal (3, o.transform.localScale.x);
		Run (1);
		// After 1 s, y reaches 2·sin 1 ≈ 1.68.
		Near (new Vector3 (0, 2 * Mathf.Sin (1), 0), o.transform.position);
	}

	[Fact]
	public void MoveToLerpsByRateTimesDeltaTime ()
	{
		// Each frame lerps by rate × dt = 5 × 0.02 = 0.1 of the remaining gap: the first frame
		// moves from 0 to 1, the second from 1 to 1.9.
		MoveTo m = Make<MoveTo> ("m", x => { x.targetPosition = new Vector3 (10, 0, 0); x.rate = 5; });
		Run (0.04f);
		Near (new Vector3 (1.9f, 0, 0), m.transform.position);
	}

	[Fact]
	public void MoveToSmoothDampsAndUsesLocalPosition ()
	{
		Transform parent = new GameObject ("p").transform;
		parent.position = new Vector3 (100, 0, 0);
		// With useLocalPosition the target is in the parent's space, so a parent at x 100 ends the
		// object at world (100, 4, 0).
		MoveTo m = Make<MoveTo> ("m", x => { x.targetPosition = new Vector3 (0, 4, 0); x.rate = 0.3f; x.smooth = true; x.useLocalPosition = true; }, parent);
		Run (0.3f);
		// After 0.3 s, smoothing has moved y partway to 4, neither still near 0 nor finished.
		Assert.InRange (m.transform.localPosition.y, 1, 3.9f);
		Run (3);
		Near (new Vector3 (0, 4, 0), m.transform.localPosition);
		Near (new Vector3 (100, 4, 0), m.transform.position);
	}

	[Fact]
	public void MovementLoopWrapsByOneRangeOnlyOnRangedAxes ()
	{
		// Only x has a range of 2. The object wraps back on x and ends at 1, or -1 for the left
		// mover, while z, with no range, travels the full -5.
		MovementLoop right = Make<MovementLoop> ("r", x => { x.velocity = new Vector3 (5, 0, -5); x.movementRange = new Vector3 (2, 0, 0); });
		MovementLoop left = Make<MovementLoop> ("l", x => { x.velocity = new Vector3 (-5, 0, 0); x.movementRange = new Vector3 (2, 0, 0); });
		Run (1);
		Near (new Vector3 (1, 0, -5), right.transform.position);
		Near (new Vector3 (-1, 0, 0), left.transform.position);
	}

	[Fact]
	public void LookAtFacesTargetOrAwayFromIt ()
	{
		Transform target = new GameObject ("t").transform;
		target.position = new Vector3 (10, 0, 0);
		LookAt facing = Make<LookAt> ("f", x => x.target = target);
		LookAt away = Make<LookAt> ("a", x => { x.target = target; x.isInverted = true; });
		Run (0.02f);
		Near (new Vector3 (1, 0, 0), facing.transform.forward);
		Near (new Vector3 (-1, 0, 0), away.transform.forward);
	}

	[Fact]
	public void LookAtTurnsOnlyInItsTiming ()
	{
		Transform target = new GameObject ("t").transform;
		target.position = new Vector3 (0, 10, 0);
		LookAt onFixed = Make<LookAt> ("f", x => { x.target = target; x.timing = LookAt.LookAtTiming.FixedUpdate; });
		LookAt onUpdate = Make<LookAt> ("u", x => { x.target = target; x.timing = LookAt.LookAtTiming.Update; });
		// With time frozen, no FixedUpdate runs here, so the FixedUpdate looker keeps its default
		// forward while the Update looker turns to face up.
		Time.timeScale = 0;
		Run (0.1f);
		Near (Vector3.forward, onFixed.transform.forward);
		Near (Vector3.up, onUpdate.transform.forward);
	}

	/// <summary>
	/// Makes a loader with three procedures and a walker with velocity 4 and three waypoint
	/// objects, built from the listed positions.
	/// </summary>
	static FollowWaypoints Walker ()
	{
		Make<LevelLoaderScript> ("loader", l => l.procedureLevelNames = new[] { "Ear", "Eye", "Throat" });
		return Make<FollowWaypoints> ("walker", w => {
			w.velocity = 4;
			w.waypointArray = new[] { new Vector3 (0, 4, 0), new Vector3 (4, 6, 0), new Vector3 (8, 6, 0) }
				.Select (p => new GameObject ("wp") { transform = { position = p } }).ToArray ();
		});
	}

	[Fact]
	public void FollowWaypointsWalksForwardThenLoadsPickup ()
	{
		FollowWaypoints walker = Walker ();
		walker.MoveForward (1);
		float nearestToFirst = 100;
		// The loop stops early once the walker is destroyed, which Unity's bool conversion reports
		// as false.
		for (int frame = 0; frame < 500 && walker; frame ++) {
			nearestToFirst = Mathf.Min (nearestToFirst, Vector3.Distance (walker.transform.position, new Vector3 (0, 4, 0)));
			Host.Frame ();
		}
		// Within one unit of the first waypoint counts as passing it.
		Assert.True (nearestToFirst <= 1);
		Assert.Equal ("PickupScene", Application.loadedLevelName);
		LevelLoaderScript.instance.LoadProcedureLevel ();
		Host.Frame ();
		Assert.Equal ("Eye", Application.loadedLevelName);
	}

	[Fact]
	public void FollowWaypointsWalksBackToCheckinAndResets ()
	{
		FollowWaypoints walker = Walker ();
		walker.MoveBackwards (2);
		// MoveBackwards places the walker on the last waypoint immediately, before any frame.
		Assert.Equal (new Vector3 (8, 6, 0), walker.transform.position);
		Run (0.5f);
		// Reset puts the walker back at the origin.
		walker.Reset ();
		Assert.Equal (Vector3.zero, walker.transform.position);
		walker.MoveBackwards (2);
		Run (10);
		Assert.Equal ("CheckinScene", Application.loadedLevelName);
	}
}
