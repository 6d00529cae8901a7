using UnityEngine;

/// <summary>
/// The patient's look, kept for the levels after the first.
/// </summary>
public static class GameProperties
{
	public static Texture body;
	public static Texture dress;
	public static Texture hair;
}
