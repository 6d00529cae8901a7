using UnityEngine;

/// <summary>
/// Self-managed pause/unpause behaviours that covers unexpected events like losing window focus. 
/// </summary>
public class PauseManager : MonoBehaviour
{
    /// <summary>
    /// Holds the time scale in force before a pause so that unpausing can restore it.
    /// </summary>
    static float gameSpeedBeforePause = 0;
    
    /// <summary>
    /// only for animation purposes
    /// </summary>
    public Texture2D pauseButtonTexture; 
    
    public static bool IsPaused { get; private set; }
    public static bool isPauseButtonEnabled = true;
    
    Button pauseButton;

    void Start()
    {
        IsPaused = false;
        isPauseButtonEnabled = false;
        // The scene must contain an object named PauseButton with a Button component, or Start
        // throws.
        pauseButton = GameObject.Find("PauseButton").GetComponent<Button>();
        pauseButton.gameObject.SetActive(false);
    }

    void OnApplicationFocus(bool hasFocus)
    {        
        // Pauses when focus comes back; Time.time > 0 skips the call at startup.
        if(hasFocus && Time.time > 0)
        { 
            DoPause();
        }
    }

    /// <summary>
    /// resumes paused action
    /// </summary>
    public static void DoUnpause()
    {
        if(IsPaused)
        {
            IsPaused = false;
            Time.timeScale = gameSpeedBeforePause;
        }
    }
 
    /// <summary>
    /// halts active action
    /// </summary>
    public static void DoPause()
    {
        if(!IsPaused)
        {
            IsPaused = true;
            // A zero scale is not saved, so pausing while time is already stopped keeps the
            // earlier speed.
            if(Time.timeScale != 0)
            {
                gameSpeedBeforePause = Time.timeScale;
            }
            Time.timeScale = 0;
        }   
    }
    
    void OnGUI()
    {        
        pauseButton.gameObject.SetActive(false);

        if(IsPaused)
        {
            // The time scale is forced back to zero every GUI pass so nothing else resumes time
            // during a pause.
            Time.timeScale = 0;
            
            // Alternate active animations to inform user something's going on
            if(((int)(Time.realtimeSinceStartup*2.0f)) % 2 == 0)
            {
                // Pitch and roll pause button
                if(GUI.Button(new Rect(Screen.width/2 - 128, Screen.height/2 - 128, 256, 256), pauseButtonTexture))
                {
                    DoUnpause();
                }
            }
            else
            {
                // Text pauuse button
                if(GUI.Button(new Rect(Screen.width/2 - 128, Screen.height/2 - 128, 256, 256), "tap to continue"))
                {
                    DoUnpause();
                }
            }
        }
        else if(isPauseButtonEnabled)
        {
            pauseButton.gameObject.SetActive(true);
            if(pauseButton.IsTapped())
            {
                DoPause();
            }
        }
    }
    
    void OnDestroy()
    {
        // Restores speed if the scene is torn down while paused, so the next scene does not start
        // frozen.
        if(Time.timeScale == 0)
        {
            Time.timeScale = gameSpeedBeforePause;
        }
    }
}
