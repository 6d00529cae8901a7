using UnityEngine;
using Xunit;

public class MotionTests : Scene
{
	[Fact]
	public void WobbleSwingsEachAxisBySine ()
	{
		Wobble wobble = Make<Wobble> ("w", w => { w.rotationMagnitude = new Vector3 (10, 0, 30); w.rotationRate = new Vector3 (2, 0, 1); });
		Run (1);
		Vector3 angles = wobble.transform.localEulerAngles;
		Assert.Equal (10 * Mathf.Sin (2), angles.x, 2);
		Assert.Equal (0, angles.y, 2);
		Assert.Equal (30 * Mathf.Sin (1), angles.z, 2);
	}
}
