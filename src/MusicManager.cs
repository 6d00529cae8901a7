using UnityEngine;

/// <summary>
/// Global-ish simple music manager.  In the future we'll likely go with a more robust implementation, to allow overlapping tracks and whatnot.  For simplicity right now though, we've got this. 
/// </summary>
public class MusicManager : MonoBehaviour
{
        
    /// <summary>
    /// If the level's designated track can be overridden by a globally specified track, use this member to specify the track on the pre-music level (ie: title).
    /// </summary>
    public AudioClip titleMusic;
    static AudioClip currentClip;
    
    /// <summary>
    /// Global volume level of the music -- not the same as the globally muted setting though.  For the latter, look for the 'isMusicOn' PlayerPref.
    /// </summary>
    public float volumeLevel = .5f;

    static AudioSource musicAudio;
    static MusicManager instance = null;
    /// <summary>
    /// The flag is static, so it marks the first instance ever awakened, not one per scene.
    /// </summary>
    static bool isAwake = false;

    void Awake()
    {
        if(!isAwake)
        {
            isAwake = true;

            DontDestroyOnLoad(this);
                        
            instance = this;

            if(audio != null)
            {
                musicAudio = audio;
                currentClip = audio.clip;          
                musicAudio.volume = volumeLevel;
                musicAudio.loop = true;

                if(audio && audio.playOnAwake)
                {
                    PlayMusic();
                }
            }
            else
            {
                musicAudio = (AudioSource)gameObject.AddComponent("AudioSource");
                musicAudio.volume = volumeLevel;
                musicAudio.loop = true;
            }
        }
        else if(instance != this)
        {
            // An IsMusicOn value of 0 means music is on; the stored value holds the inverse of the
            // flag.
            if(Application.loadedLevelName == "TitleScene" &&
                PlayerPrefs.GetInt("IsMusicOn") == 0)
            {
                currentClip = titleMusic;
                PlayMusic();
            }
            else if(audio && instance.audio != audio)
            {
                currentClip = audio.clip;
                PlayMusic();
            }

            // The duplicate is removed after handing over its clip, so only the first instance's
            // AudioSource plays.
            Destroy(this.gameObject);
            return;
        }
        
        if(Application.loadedLevelName == "TitleScene")
        {
            currentClip = titleMusic;
            
            if(PlayerPrefs.GetInt("IsMusicOn") == 0 && audio && audio.playOnAwake)
            {
                PlayMusic();
            }
        }
    }
    
    void Update()
    {
        // The title-scene toggle graphic is fully opaque only on the title scene and fully
        // transparent elsewhere.
        if(Application.loadedLevelName == "TitleScene")
        {
            Color alpha = guiTexture.color;
            alpha.a = 1.0f;
            guiTexture.color = alpha;
        }
        else
        {
            Color alpha = guiTexture.color;
            alpha.a = 0.0f;
            guiTexture.color = alpha;
        }

        if(Application.loadedLevelName == "TitleScene" && GetComponent<Button>().IsTapped())
        {
            ToggleMusic();
        }
    }

    public static void ToggleMusic()
    {
        // The stored value is the inverse of the flag; 0 means on, so the default with no saved
        // key is music on.
        bool isMusicOn = PlayerPrefs.GetInt("IsMusicOn") == 0;
        isMusicOn = !isMusicOn;
        PlayerPrefs.SetInt("IsMusicOn", System.Convert.ToInt32(!isMusicOn));
        
        if(isMusicOn)
        {
            PlayMusic();
        }
        else
        {
           musicAudio.Stop();
        }
    }

    /// <summary>
    /// suspends the music, allowing it to resume where it left off when fired.
    /// </summary>
    public static void PauseMusic()
    {
        if(instance)
        {
            musicAudio.Pause();            
        }
    }

    /// <summary>
    /// begins/resumes the level-specified audio track.
    /// </summary>
    public static void PlayMusic()
    {
        if(instance)
        {
            PlayMusic(currentClip);
        }
    }

    /// <summary>
    /// overrides the level-specified audio track with a global track.
    /// </summary>
    ///
    /// <param name="targetClip">
    /// The track to play.
    /// </param>
    public static void PlayMusic(AudioClip targetClip)
    {
        // currentClip is recorded even while music is off, so turning music back on plays the
        // latest requested track.
        bool isMusicOn = PlayerPrefs.GetInt("IsMusicOn") == 0;

        if(isMusicOn && instance != null)
        {
            instance.PlayMusicPrivate(targetClip);
        }

        currentClip = targetClip;        
    }

    void PlayMusicPrivate(AudioClip targetClip)
    {
        if(instance == null)
        {
            return;
        }

        // If the music that's playing is the one specified
        // and it's actually playing, go ahead and leave it be...
        // this allows the music to be shared between multiple
        // levels and persist between level loads.
        if(musicAudio.clip && musicAudio.clip == targetClip &&
            musicAudio.isPlaying)
        {
            return;
        }

        // Otherwise, switch it to the one provided, and begin playback;
        // the same clip, paused, resumes where it left off
        if(musicAudio.clip != targetClip)
            musicAudio.Stop();   
        musicAudio.clip = targetClip;
        musicAudio.loop = true;
        musicAudio.Play();
        musicAudio.loop = true;
    }
}
