using UnityEngine;

using System.Collections;

// edition manager -- wraps iap manager to
//.	show whether Limited LIte or Unlimited Full Version
#pragma warning disable 649	// field X never assigned
public class EditionManager : MonoBehaviour 
{
	public string unlockItemID;							// the item id to use as purchased or not
	public bool forceUnlockedEdition;					// on boot, force unlock - no timeout
	
	// reference to iap manager to check if unlock item has been bought
	private IAPManager iapManager;
	
	// reference to the title screen overlay on the unlocked edition
	private GameObject unlockedEditionOverlay;

	// reference to the title screen overlay on the locked edition
	private GameObject lockedEditionOverlay;
	
	// try to find overlay gameobjects
	void Start()
	{
		// Cleared on every Start. The unlock is re-derived from forceUnlockedEdition or from the
		// purchase check.
		EditionManagerInterface.SetUnlocked(false);		// reset
		
		// Persists across scenes, and OnLevelWasLoaded then finds the title overlays again.
		DontDestroyOnLoad(gameObject);
		
		FindOverlays();
		
		if( forceUnlockedEdition )
		{
			EditionManagerInterface.SetUnlocked(true);
			return;
		}
		
		// find iapmanager
		iapManager = FindObjectOfType<IAPManager>();
		
		if( iapManager == null )
		{
			Debug.LogError ("EditionManager ERROR: iapManager could not be found");
		}
		
		// coroutine to check if item was purchased
		StartCoroutine(UpdateEditionStatus());
	}
	
	// overlays will be recreated, try to find them again
	void OnLevelWasLoaded()
	{
		FindOverlays();
	}

	
	void FindOverlays()
	{
		// try to cache overlay game objects -- only on title screen!
		//. find here because Title screen gameobjects will come back
		//. after the UnityPurchasing iosStore scene comes back
		if( Application.loadedLevelName.ToLower().Contains("titlescene"))
		{
			unlockedEditionOverlay = GameObject.Find ("UnlockedEditionOverlay");
			if(!unlockedEditionOverlay)
			{
				Debug.LogError ("EditionManager ERROR: UnlockedEditionOverlay not found!");
			}
			lockedEditionOverlay = GameObject.Find ("LockedEditionOverlay");
			if(!lockedEditionOverlay)
			{
				Debug.LogError ("EditionManager ERROR: LockedEditionOverlay not found!");
			}		
		}
	}
	
	/// <summary>
	/// Runs every frame so the overlays follow the shared unlock flag, whichever code set it.
	/// </summary>
	void Update()
	{
		// hide or show the edition overlay
		if( EditionManagerInterface.isUnlocked ) 
		{
			if( lockedEditionOverlay != null )
			{
				lockedEditionOverlay.SetActive(false);
			}
			if( unlockedEditionOverlay != null )
			{
				unlockedEditionOverlay.SetActive(true);
			}
		}
		else
		{
			if( lockedEditionOverlay != null )
			{
				lockedEditionOverlay.SetActive(true);
			}
			if( unlockedEditionOverlay != null )
			{
				unlockedEditionOverlay.SetActive(false);
			}
		}
	}
	
	
	// check every 10 seconds if the item has been purchased - avoids confusion with number of times inits were clicked and OnIapInit callbacks
	IEnumerator UpdateEditionStatus()
	{
		while( !EditionManagerInterface.isUnlocked )
		{
			// Polls quickly until IAP is initialized, then every 10 seconds. The loop ends once
			// the edition is unlocked by any path.
			if( !EditionManagerInterface.isIapInitialized )
			{
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				yield return new WaitForSeconds(10.0f);
			}
			
			
			// An empty item ID, or a missing IAP manager, logs an error on every poll but does not
			// stop the loop.
			if( unlockItemID == string.Empty)
			{
				Debug.LogError("EditionManager ERROR: unlockedItemID not defined");			
			}
			else if(iapManager == null)
			{
				Debug.LogError ("EditionManager ERROR: iapManager is NULL");
			}
			else if( iapManager.HasItemBeenPurchased(unlockItemID) )
			{
				// set static shared flag to show that player has bought this
				EditionManagerInterface.SetUnlocked(true);
			}
		}
	}

	public static void ForceUnlock()
	{
		EditionManagerInterface.SetUnlocked(true);
	}
}
