/*
 * Keeps one music player alive across scene loads and plays short clips through the AudioSource on
 * the same GameObject. Each Play method first checks the music preference. It then swaps in its
 * clip, turns looping off, sets volume to 1 and calls Play, which restarts the source and cuts off
 * whatever was playing. Other scripts call it through the static instance, so Awake must have run
 * before the first call. SetVolume, StopMusic and ContinueMusic act on whichever clip was assigned
 * last.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {
	
	/// <summary>
	/// Set by the first BGMManager to wake; callers such as PlayAnimScript and ExampleVoiceRepeater
	/// use it directly, so it is null until that Awake has run.
	/// </summary>
	public static BGMManager instance;
	public AudioClip Gameintro, HiClip, DanceClip, MockClip, ClappingClip, ROFLClip, SlidingClip, FaceDownClip, SleepingClip;
	public AudioClip HeadHitClip, HeadHitFallClip, LegTouchClip;

	// Use this for initialization
	private void Awake () {
		// Only the first instance becomes the shared one; a later copy, from a scene loaded again, is
		// destroyed.
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		// Keeps the clips and the shared instance alive when a new scene loads.
		DontDestroyOnLoad(this);
	}
	
	public void PlayGameIntro()
	{
		// An unset preference reads as 1, so music is on by default; any stored value other than 1
		// makes this and every other Play method do nothing.
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = Gameintro;
			GetComponent<AudioSource>().loop = false;
			// Volume goes back to 1 on each play, which undoes any earlier SetVolume.
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayROFLClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = ROFLClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlaySlidingClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = SlidingClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayClappingClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = ClappingClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayFaceDownClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = FaceDownClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlaySleepingClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = SleepingClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayHiClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = HiClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayDanceClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = DanceClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayMockClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = MockClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Plays LegTouchClip; ExampleVoiceRepeater uses it for both the left and the right leg tap.
	/// </summary>
	public void PlayLegUpClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = LegTouchClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	public void PlayHeadhitClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = HeadHitClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Played on every second head tap in ExampleVoiceRepeater, in place of the plain head hit
	/// clip.
	/// </summary>
	public void PlayHeadhitFallClip()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = HeadHitFallClip;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Affects only the clip now assigned; the next Play method sets volume back to 1.
	/// </summary>
	public void SetVolume(float vol)
	{
		GetComponent<AudioSource>().volume = vol;
	}

	/// <summary>
	/// Does not check the music preference; Stop also resets the play position of the clip.
	/// </summary>
	public void StopMusic()
	{
		GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Does not check the music preference; after StopMusic this starts the current clip again from
	/// its beginning rather than resuming it.
	/// </summary>
	public void ContinueMusic()
	{
		GetComponent<AudioSource>().Play();
	}
}
