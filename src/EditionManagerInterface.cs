/// <summary>
/// Shared state of the edition: whether it is unlocked, and whether the store is ready.
/// </summary>
public static class EditionManagerInterface
{
	public static bool isUnlocked { get; private set; }

	// set by the IAP manager once its store is ready
	public static bool isIapInitialized;

	public static void SetUnlocked (bool unlocked)
	{
		isUnlocked = unlocked;
	}
}
