using UnityEngine;

/// <summary>
/// Fades the screen to black, then loads the next level.
/// </summary>
public static class SceneTransitionManager
{
	const float FadeDuration = 1.0f;
	static GameObject fadeMarker;

	// calls made while the fade runs, or after it until the level loads, are ignored: the marker is
	// an object of this level, so the load ends it
	public static void StartFadeToNextScreen (string levelName)
	{
		if (fadeMarker)
			return;

		fadeMarker = new GameObject ("SceneTransition");
		CameraFade.StartAlphaFade (Color.black, false, FadeDuration, 0, () => Application.LoadLevel (levelName));
	}
}
