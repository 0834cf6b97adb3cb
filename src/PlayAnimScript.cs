/*
 * Plays one character clip per instance when the object receives OnClick, with a matching sound
 * chosen by the clip's name. It sets the shared static isAnimPlaying flag for the clip's length,
 * which blocks other taps and pauses VoiceRepeater, and it stops the repeater's playback first.
 * For the RocketSlide clip it swaps to a separate camera and slide object until the clip ends.
 */
using UnityEngine;
using System.Collections;

public class PlayAnimScript : MonoBehaviour {

	public AnimationClip anim;
	private GameObject playerChar;
	private GameObject vfx_obj, bgm_obj;
	public GameObject Repeater;
	/// <summary>
	/// Static, so one flag is shared by every PlayAnimScript and read by ExampleVoiceRepeater and
	/// VoiceRepeater.
	/// </summary>
	public static bool isAnimPlaying = false;
	// Use this for initialization
	void Start () {
	
		// Tag lookups run once; the VFX and BGM objects only decide whether a sound plays.
		playerChar = GameObject.FindGameObjectWithTag("Player");
		vfx_obj = GameObject.FindGameObjectWithTag("VFX");
		bgm_obj = GameObject.FindGameObjectWithTag("BGM");
		
		MainCam.SetActive(true);
		SlideCam.SetActive(false);
		
	}
	
	void OnClick()
	{
		// Taps are ignored while any clip holds the shared flag, so clips never overlap.
		if(isAnimPlaying == false)
		{
			StartCoroutine(PlayTheAnim());
		}
		
	}
	
	public GameObject MainCam, SlideAnim, SlideCam;
	
	
	IEnumerator PlayTheAnim()
	{
		isAnimPlaying = true;
		Repeater.GetComponent<AudioSource>().Stop();
		
		// A sound plays only when both tagged objects exist; a clip name not matched below plays
		// with no sound.
		if(vfx_obj && bgm_obj)
		{
			if(anim.name.Equals("Clap"))
			{
				BGMManager.instance.PlayClappingClip();
			}
			else if(anim.name.Equals("Dance"))
			{
				BGMManager.instance.PlayDanceClip();
			}
			else if(anim.name.Equals("Mock"))
			{
				BGMManager.instance.PlayMockClip();
			}
			else if(anim.name.Equals("ROFL"))
			{
				BGMManager.instance.PlayROFLClip();
			}
			else if(anim.name.Equals("Hi"))
			{
				BGMManager.instance.PlayHiClip();
			}
			else if(anim.name.Equals("Sleep"))
			{
				BGMManager.instance.PlaySleepingClip();
			}
			else if(anim.name.Equals("FaceDown"))
			{
				BGMManager.instance.PlayFaceDownClip();
			}
			else if(anim.name.Equals("RocketSlide"))
			{
				BGMManager.instance.PlaySlidingClip();
			}
		}
		if(anim.name.Equals("RocketSlide")){
			SlideAnim.SetActive(true);
			MainCam.SetActive(false);
			SlideCam.SetActive(true);
		}
		playerChar.GetComponent<Animation>().CrossFade(anim.name);
		// Waits the clip's full length before clearing the flag and restoring the camera.
		yield return new WaitForSeconds(anim.length);
		if(anim.name.Equals("RocketSlide")){
			SlideAnim.SetActive(false);
			MainCam.SetActive(true);
			SlideCam.SetActive(false);
		}
		isAnimPlaying = false;
		playerChar.GetComponent<Animation>().CrossFade("Idle");
	}
	
}
