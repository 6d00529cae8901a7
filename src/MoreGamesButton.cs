using UnityEngine;

// button for showing the studio's other apps in the store
public class MoreGamesButton : MonoBehaviour
{
	/// <summary>
	/// Used only in the hint text. No timing logic reads it here.
	/// </summary>
	private const int HoldDuration = 3;
	private bool  isHeld;		// is the more games button held? if so, don't show, hidden tap only
	
	private Button moreGamesButton;

	static bool isBN = false;
	
	// find children
	void Start()
	{
		// don't use on Amazon TV devices
		if (SystemInfo.deviceModel.Contains("Amazon") && SystemInfo.deviceModel.Contains("AFT"))
		{
			Destroy(gameObject);
			return;
		}

		// Some device models get the alternate store link. isBN is static, so it persists across
		// scenes once set.
		if ( SystemInfo.deviceModel.ToLower().Contains("bn llc") 
		    || SystemInfo.deviceModel.Contains("SM-T230NU")
		    || SystemInfo.deviceModel.Contains("SM-T530NU")) {
			isBN = true;
		}

		moreGamesButton = GetComponent<Button>();
		
		// error check that button was setup
		if( moreGamesButton == null )
		{
			Debug.LogError("ERROR: MoreGameButton game object does not have button component!");
		}
	}

	// show hint that parent or hold button will show more games
	void OnGUI()
	{
		if( isHeld )
		{
			string btnStr = "Parents Only:\nHold button\nfor " + HoldDuration + " seconds";
			
			float left = moreGamesButton.guiTexture.transform.position.x * Screen.width + moreGamesButton.guiTexture.pixelInset.x;
			// Converts the GUITexture's viewport position, which has its origin at the bottom,
			// into GUI coordinates with the origin at the top, then adds the pixel inset.
			float top  = (1.0f - moreGamesButton.guiTexture.transform.position.y) * Screen.height + moreGamesButton.guiTexture.pixelInset.y;
			
			// add drop shadow
			GUI.skin.label.fontSize = 24;
			GUI.color = Color.black;
			GUI.Label(new Rect(left+2.0f,top+2.0f,Screen.width,Screen.height),btnStr);
			
			// on top shadow
			GUI.color = Color.white;
			GUI.Label(new Rect(left,top,Screen.width,Screen.height),btnStr);
		}
	}
	
	// handle button presses
	void Update()
	{
		isHeld = moreGamesButton && moreGamesButton.IsHeld();
		// ShowMoreGames is static, so other code can open the store link without this button.
		if(moreGamesButton && moreGamesButton.IsTapped())
		{
			ShowMoreGames();
		}
	}
	
	public static void ShowMoreGames()
	{
		if (isBN) {
			Application.OpenURL("http://www.barnesandnoble.com/c/example-studio%2c-inc.");
		}
		else{
			Application.OpenURL("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Studio%2C%20Inc.&node=2350149011");
		}
	}
	
}
