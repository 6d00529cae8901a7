using UnityEngine;

/// <summary>
/// Fades the screen to black, then loads the next level.
/// </summary>
public static class SceneTransitionManager
{
	const float FadeDuration = 1.0f;
	static bool isFading;

	// calls made while the fade runs are ignored
	public static void StartFadeToNextScreen (string levelName)
	{
		if (isFading)
			return;

		isFading = true;
		CameraFade.StartAlphaFade (Color.black, false, FadeDuration, 0, () =>
		{
			isFading = false;
			Application.LoadLevel (levelName);
		});
	}
}
