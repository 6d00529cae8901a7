using UnityEngine;

/// <summary>
/// A screen button shown by the GUITexture on its object.
/// </summary>
public class Button : MonoBehaviour
{
	private bool wasHeld = false;

	/// <summary>
	/// True while any Button is held, so ButtonIn3D ignores that press.
	/// </summary>
	public static bool externalTapHeld
	{
		get
		{
			foreach (Button button in FindObjectsOfType<Button> ())
			{
				if (button.IsHeld ())
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Returns true once per press, on its first frame.
	/// </summary>
	public bool IsTapped ()
	{
		bool isHeld = IsHeld ();
		bool isTapped = isHeld && !wasHeld;
		wasHeld = isHeld;
		return isTapped;
	}

	// true while a touch or mouse button 0 is down on the GUITexture
	public bool IsHeld ()
	{
		for (int index = 0; index < Input.touchCount; index ++)
		{
			if (guiTexture.HitTest (Input.GetTouch (index).position))
				return true;
		}
		return Input.GetMouseButton (0) && guiTexture.HitTest (Input.mousePosition);
	}
}
