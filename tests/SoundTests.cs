/*
 * Checks audio components through a helper that adds an AudioSource before the component
 * activates. MusicSingleton and MusicManager are expected to keep one surviving instance: later
 * instances are destroyed and hand their clip or volume to the first. MusicManager also toggles on
 * taps over its GUITexture and saves the setting to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class SoundTests : Scene
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so every test gets its own three clips.
	/// </summary>
	AudioClip a = new AudioClip { name = "a" }, b = new AudioClip { name = "b" }, c = new AudioClip { name = "c" };

	/// <summary>
	/// The source is added inside setup, before activation, so the component already has it when it
	/// wakes.
	/// </summary>
	static T WithSource<T> (AudioClip clip, float volume = 1, System.Action<T> setup = null) where T : MonoBehaviour
	{
		return Make<T> ("music", m => {
			AudioSource source = m.gameObject.AddComponent<AudioSource> ();
			source.clip = clip; source.volume = volume;
			setup?.Invoke (m);
		});
	}

	[Fact]
	public void PlayAudioOnVisiblePlaysOnceAfterFrameDelay ()
	{
		PlayAudioOnVisible player = WithSource<PlayAudioOnVisible> (a, 1, p => p.frameDelay = 2);
		// With a delay of 2 frames, nothing plays after three frames; the fourth frame starts it.
		Run (0.06f);
		Assert.False (player.audio.isPlaying);
		Run (0.02f);
		Assert.True (player.audio.isPlaying);
		player.audio.Stop ();
		// Once stopped, it doesn't restart: it plays only once.
		Run (0.1f);
		Assert.False (player.audio.isPlaying);
	}

	[Fact]
	public void MusicSingletonKeepsOneSourceAndTakesLaterClips ()
	{
		MusicSingleton first = WithSource<MusicSingleton> (a);
		Assert.True (first.audio.isPlaying);
		Application.LoadLevel ("Next");
		Run (0.02f);
		MusicSingleton second = WithSource<MusicSingleton> (b, 0.3f);
		Run (0.02f);
		// The later singleton is destroyed, and its clip b and volume 0.3 move onto the first
		// source.
		Assert.False (second);
		Assert.Same (b, first.audio.clip);
		Assert.Equal (0.3f, first.audio.volume);
		first.audio.Stop ();
		// A new instance restarts the stopped survivor.
		WithSource<MusicSingleton> (b);
		Assert.True (first.audio.isPlaying);
	}

	[Fact]
	public void MusicSingletonSetMusicHoldsUnlessIgnored ()
	{
		MusicSingleton first = WithSource<MusicSingleton> (a);
		MusicSingleton.SetMusic (c);
		Assert.Same (c, first.audio.clip);
		WithSource<MusicSingleton> (b);
		// A clip set by SetMusic holds against later instances unless they set ignoreSetMusic.
		Assert.Same (c, first.audio.clip);
		WithSource<MusicSingleton> (b, 1, m => m.ignoreSetMusic = true);
		Assert.Same (b, first.audio.clip);
	}

	/// <summary>
	/// Title music c and volume 0.4 are set before activation; the 100x100 GUITexture inset at the
	/// origin is the tap area.
	/// </summary>
	MusicManager Manager (AudioClip clip)
	{
		return WithSource<MusicManager> (clip, 1, m => {
			m.titleMusic = c; m.volumeLevel = 0.4f;
			m.gameObject.AddComponent<GUITexture> ().pixelInset = new Rect (0, 0, 100, 100);
			m.gameObject.AddComponent<Button> ();
		});
	}

	[Fact]
	public void MusicManagerPlaysTitleMusicTogglesOnTapAndTakesLaterClips ()
	{
		Application.LoadLevel ("TitleScene");
		Run (0.02f);
		MusicManager manager = Manager (a);
		AudioSource source = manager.audio;
		// In TitleScene the manager plays the title clip c instead of its own a, looping at 0.4.
		Assert.Same (c, source.clip);
		Assert.True (source.isPlaying && source.loop);
		Assert.Equal (0.4f, source.volume);
		// (50, 50) lies inside the inset, so the press counts as a tap that stops the music.
		Host.SetMouse (new Vector3 (50, 50, 0), true);
		Run (0.04f);
		Assert.Equal (1, manager.guiTexture.color.a);
		Assert.False (source.isPlaying);
		Assert.Equal (1, PlayerPrefs.GetInt ("IsMusicOn"));
		// The button is released first, so the next press counts as a new tap and turns music back
		// on.
		Host.SetMouse (Vector3.zero, false);
		Run (0.02f);
		Host.SetMouse (new Vector3 (50, 50, 0), true);
		Run (0.02f);
		Assert.True (source.isPlaying);
		Application.LoadLevel ("Exam");
		Run (0.04f);
		// Outside TitleScene the icon's alpha is 0.
		Assert.Equal (0, manager.guiTexture.color.a);
		MusicManager later = Manager (b);
		Run (0.02f);
		// The later manager is destroyed, and its clip b goes to the first source.
		Assert.False (later);
		Assert.Same (b, source.clip);
	}

	[Fact]
	public void MusicManagerPausesAndRemembersClipsWhileOff ()
	{
		MusicManager manager = Manager (a);
		MusicManager.PlayMusic (a);
		MusicManager.PauseMusic ();
		Assert.False (manager.audio.isPlaying);
		// While music is off, PlayMusic only records the clip; turning music back on plays b.
		MusicManager.ToggleMusic ();
		MusicManager.PlayMusic (b);
		Assert.False (manager.audio.isPlaying);
		MusicManager.ToggleMusic ();
		Assert.True (manager.audio.isPlaying);
		Assert.Same (b, manager.audio.clip);
	}
}
