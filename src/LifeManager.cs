/*
 * Tracks the player's remaining lives and saves the count and the time of the last lost life in
 * PlayerPrefs. While the count is zero, play is blocked until fifteen minutes pass, and then the
 * count refills to three. Start restores the saved state and finds the scene's text and overlay
 * objects by name. Each frame, Update redraws the lives text and either shows the game-over
 * overlay with a countdown or dismisses it. DecrementLives and AddLives change the count through
 * the static instance that Start sets.
 */
using System;
using UnityEngine;

public class LifeManager : MonoBehaviour
{

    public class EditionMessage
    {
        bool isUnlockedVersion;
        bool isIAPAvailable;

    }

    const int StartLifeCount = 3;

    static LifeManager instance;
    /// <summary>
    /// Reads the instance set in Start, so Start must run before this is used.
    /// </summary>
    public static int LifeCount
    {
        get
        {
            return instance.lifeCount;
        }
    }
    
    TextMesh livesText;
    GameObject delayText, gameOverOverlay,goButton;
    
    TimeSpan LifeResetDelay = new TimeSpan(0,15,0);
    DateTime lifeCountTime = DateTime.MinValue;
    
    int lifeCount = StartLifeCount;

    void Start()
    {
        instance = this;
        
        // Counts are saved as the count plus one, so GetInt's default of 0 means nothing has been
        // saved, while a saved count of zero reads back as 1; subtracting 1 restores it.
        if (PlayerPrefs.GetInt("LifeCount") != 0)
        {
            lifeCount = PlayerPrefs.GetInt("LifeCount") - 1;

            // With no saved time, lifeCountTime stays at MinValue, so the elapsed time far exceeds
            // the delay and the count refills to three.
            if (PlayerPrefs.GetString("LCTime") != string.Empty)
            {
                lifeCountTime = System.DateTime.Parse(PlayerPrefs.GetString("LCTime"));
            }

            TimeSpan elapsedLifeTime = System.DateTime.Now - lifeCountTime;

            Debug.Log("Life Count Time: " + lifeCountTime.ToString() + " - Elapsed: " + elapsedLifeTime.ToString());

            if (elapsedLifeTime > LifeResetDelay)
            {
                lifeCount = 3;
            }
        }
        
        GameObject livesTextObject = GameObject.Find("Lives Text");
        if (livesTextObject)
        {
            livesText = livesTextObject.GetComponent<TextMesh>();
        }

        delayText = GameObject.Find("Delay Text");
        gameOverOverlay = GameObject.Find("GameOverOverlay");
        goButton = GameObject.Find("GoButton");
        
        if (delayText)
        {
            delayText.SetActive(false);
        }

        if (gameOverOverlay)
        {
            gameOverOverlay.SetActive(false);
        }
    }

    void Update()
    {
        if (livesText)
        {
            if (EditionManagerInterface.isUnlocked)
            {
                livesText.text = string.Empty;
            }
            else
            {
                livesText.text = "Lives : " + lifeCount.ToString();
            }
        }
        
        if (!EditionManagerInterface.isUnlocked && lifeCount <= 0)
        {
            TimeSpan elapsedLifeTime = System.DateTime.Now - lifeCountTime;

            if (elapsedLifeTime < LifeResetDelay)
            {
                if (gameOverOverlay)
                {
                    gameOverOverlay.SetActive(true);
                    
                    if (EditionManagerInterface.isIapInitialized)
                    {
                        // The purchase buttons show only once IAP is initialized; otherwise the
                        // connect text takes their place.
                        gameOverOverlay.transform.Find("ConnectText").gameObject.SetActive(false);
                        gameOverOverlay.transform.Find("ExtraLivesButton").gameObject.SetActive(true);
                        gameOverOverlay.transform.Find("InfiniteLivesButton").gameObject.SetActive(true);
                    }
                    else
                    {
                        gameOverOverlay.transform.Find("ConnectText").gameObject.SetActive(true);
                        gameOverOverlay.transform.Find("ExtraLivesButton").gameObject.SetActive(false);
                        gameOverOverlay.transform.Find("InfiniteLivesButton").gameObject.SetActive(false);
                    }
                    
                    // MoveTo slides the overlay to the origin, and setting its target y to 18
                    // elsewhere slides it off again.
                    gameOverOverlay.GetComponent<MoveTo>().targetPosition = Vector3.zero;
                }

                if (delayText)
                {
                    delayText.SetActive(true);
                    // For example, 4 min 30 s elapsed leaves 10:30, shown as "10:30"; Minutes
                    // alone is enough because the delay is 15 minutes.
                    TimeSpan counterValue = LifeResetDelay - elapsedLifeTime;
                    delayText.guiText.text = "More lives timer: "
                        + counterValue.Minutes.ToString("D2") + ":" +
                            counterValue.Seconds.ToString("D2");
                }

                if (goButton)
                {
                    goButton.SetActive(false);
                }
            }
            else
            {
                lifeCount = 3;

                if (gameOverOverlay)
                {
                    gameOverOverlay.GetComponent<MoveTo>().targetPosition.y = 18.0f;
                }

                if (delayText)
                {
                    delayText.SetActive(false);
                }

                if (goButton)
                {
                    goButton.SetActive(true);
                }
            }
        }
        else if ((delayText && delayText.activeSelf) ||
                 (gameOverOverlay && gameOverOverlay.transform.position.y == 0.0f))
        {
            // Lives are available again, or the game is unlocked, but the countdown or the overlay
            // at y 0 is still up, so both are dismissed; once both are gone this branch stops
            // firing.
            if (gameOverOverlay)
            {
                gameOverOverlay.GetComponent<MoveTo>().targetPosition.y = 18.0f;
            }

            if (delayText)
            {
                delayText.SetActive(false);
            }
            
            if (goButton)
            {
                goButton.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Lowers the count, never below zero, and saves it with the current time. Each call restarts
    /// the wait, so the fifteen minutes count from the last lost life. Does nothing until Start has
    /// set the instance.
    /// </summary>
    public static void DecrementLives()
    {
        if (instance != null)
        {
            if (instance.lifeCount > 0)
            {
                instance.lifeCount--;
            } //Can't go negative any more!
        
            PlayerPrefs.SetInt ("LifeCount", instance.lifeCount + 1);
            PlayerPrefs.SetString ("LCTime", System.DateTime.Now.ToString ());

            instance.lifeCountTime = System.DateTime.Now;
        }
    }
    
    /// <summary>
    /// Saves the new count with the same plus-one encoding but leaves the saved time unchanged.
    /// </summary>
    public static void AddLives(int livesToAdd)
    {
        Debug.Log("Adding lives : " + livesToAdd);
        instance.lifeCount += livesToAdd;
        PlayerPrefs.SetInt ("LifeCount", instance.lifeCount + 1);
    }

}
