/*
 * Keeps one music player alive across level loads. The first copy to wake plays its clip and
 * persists, and each later copy passes its clip and volume to it and then destroys itself.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour
{
    static MusicSingleton instance = null;
    public static MusicSingleton Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if(instance != null && instance != this)
        {
            // Switch music tracks if a different one is set,
            // and set clip volume to coming-in music.
            if(instance.audio.clip != audio.clip &&
                (setMusicClip == null || ignoreSetMusic))
            {
                // A scene's own clip wins unless SetMusic has set a clip and this copy leaves
                // ignoreSetMusic off.
                instance.audio.clip = audio.clip;
                instance.audio.volume = audio.volume;
                instance.audio.Play();
            }
            else if(setMusicClip && instance.audio.clip != setMusicClip)
            {
                instance.audio.clip = setMusicClip;
                instance.audio.volume = audio.volume;
                instance.audio.Play();
            }
            // If the source has paused for some reason, continue it
            else if(!instance.audio.isPlaying)
            {
                instance.audio.Play();
            } 

            Destroy(gameObject);            
        }
        else
        {
            instance = this;
            audio.Play();
            DontDestroyOnLoad(gameObject);
        }
    }

    public bool ignoreSetMusic = false;
    static AudioClip setMusicClip = null;
    /// <summary>
    /// Stores the clip so that later scenes keep it, and switches the live player now if its clip
    /// differs.
    /// </summary>
    public static void SetMusic(AudioClip clip)
    {
        setMusicClip = clip;
        if(instance && instance.audio.clip != clip)
        {
            instance.audio.clip = clip;
            instance.audio.Play();
        }
    }
}
