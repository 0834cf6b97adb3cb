/*
 * Keeps one persistent sound-effects player, reached through the static instance, that plays
 * ButtonClick on its own AudioSource when the sound preference is 1, the default when unset.
 * StopSound and ContinueSound ignore that preference.
 */
using UnityEngine;

public class VFXManager : MonoBehaviour {
	
	public static VFXManager instance;
	public AudioClip ButtonClick;

	// Use this for initialization
	private void Awake () {
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(this);
	}
	
	public void StopSound()
	{
		GetComponent<AudioSource>().Stop();
	}
	
	public void ContinueSound()
	{
		GetComponent<AudioSource>().Play();
	}
	
	public void PlayButtonClick()
	{
		if(PlayerPrefs.GetInt(GameData.PREFS_SOUND_STATE, 1) == 1)
		{
			GetComponent<AudioSource>().clip = ButtonClick;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().volume = 1;
			GetComponent<AudioSource>().Play();
		}
	}
}
