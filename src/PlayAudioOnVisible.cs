using UnityEngine;

/// <summary>
/// binds an AudioSource's audio.play() to a render/visible event.
/// </summary>
public class PlayAudioOnVisible : MonoBehaviour
{
    /// <summary>
    /// Amount of frames to delay the audio from rendering / initializing.  When &lt; 0, there is no delay.
    /// </summary>
    public int frameDelay = 1;
    
    bool hasAudioPlayed = false;
    int frameCount = 0;
    
	void Update()
	{
	    // Plays once after frameDelay + 1 frames; any negative delay plays on the first frame.
	    if(!hasAudioPlayed && frameCount > frameDelay)
	    {
	        hasAudioPlayed = true;
	        audio.Play();
	    }
	    frameCount++;
    }
}
