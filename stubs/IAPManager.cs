// Stand-in for the purchase store, a billing service that is not rebuilt here. It answers unpaid:
// no item is purchased unless a test's own call records it.
using System.Collections.Generic;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	private List<string> purchasedItems = new List<string> ();

	// the store is ready as soon as it starts, and lives as long as the game
	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		EditionManagerInterface.isIapInitialized = true;
	}

	public bool HasItemBeenPurchased (string itemID)
	{
		return purchasedItems.Contains (itemID);
	}

	// for tests only: no start, setting or example calls this
	public void RecordPurchase (string itemID)
	{
		purchasedItems.Add (itemID);
	}
}
