/*
 * Drives a character's animations from the VoiceRepeater on the same object and from taps on the
 * character's body. Init registers handlers so that listening, talking and the end of playback
 * switch the character to the Listen, Talk and Idle states. Update turns clicks on colliders
 * tagged Head, RLeg or LLeg into a BGMManager sound and a one-shot clip. The static
 * PlayAnimScript.isAnimPlaying flag is shared with PlayAnimScript and VoiceRepeater: while it is
 * set, new taps are blocked and voice handling pauses.
 */
using UnityEngine;
using System.Collections;

public class ExampleVoiceRepeater : MonoBehaviour {

    private VoiceRepeater repeater;
    public GameObject PlayerChar; 
    private Vector3 toScale;
    private bool init;

	public AnimationClip headhit, headhitfall, leftlegup, rightlegup;
	/// <summary>
	/// Counts head taps since the last fall and is reset to 0 when the fall plays.
	/// </summary>
	private int headHitCnt;
	private bool isTalking;
	

    void Start() {
        Init();
    }

    private void Init() {

        repeater = GetComponent<VoiceRepeater>();

        // Without microphone permission, init stays false and Update calls Init again every frame;
        // the handlers are registered once, when permission is given.
        if (Application.HasUserAuthorization(UserAuthorization.Microphone)) {

            //Registering to voice events, this methods are optimal
            repeater.RegisterStartListen(StartListen);
            repeater.RegisterStartTalking(StartTalking);
            repeater.RegisterEndTalking(StopTalking);
            repeater.RegisterTalking(Talk);
            repeater.RegisterTalkingLevelMute(Mute);

            //start sample
            repeater.StartTalking(null,44100);
            init = true;
        }
    }

    void Update() {
		// Forces Idle on each frame in which three things hold: this object's AudioSource is
		// silent, no tap or button clip holds the shared flag, and the repeater is not recording.
		if(!transform.GetComponent<AudioSource>().isPlaying && !PlayAnimScript.isAnimPlaying && !repeater.isListening)
		{
			PlayerChar.GetComponent<Animation>().CrossFade("Idle");
		}
		
        if (!init) {
            Init();
        }

        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders within 150 units of the camera count.
            if (Physics.Raycast(ray, out hit, 150)) {
                if (hit.transform.tag.Equals("Head") && PlayAnimScript.isAnimPlaying == false) {
					// Example: with the counter at 0 a tap makes it 1 and plays headhit; the next
					// tap makes it 2, which exceeds 1, so it resets to 0 and plays headhitfall.
					headHitCnt++;
					if(headHitCnt > 1)
					{
						headHitCnt = 0;
						BGMManager.instance.PlayHeadhitFallClip();
						StartCoroutine(PlayTheAnim(headhitfall));
					}
					else
					{
						BGMManager.instance.PlayHeadhitClip();
						StartCoroutine(PlayTheAnim(headhit));
					}
					
                }
				else if(hit.transform.tag.Equals("RLeg") && PlayAnimScript.isAnimPlaying == false)
				{
					BGMManager.instance.PlayLegUpClip();
					StartCoroutine(PlayTheAnim(rightlegup));
				}
				else if(hit.transform.tag.Equals("LLeg") && PlayAnimScript.isAnimPlaying == false)
				{
					BGMManager.instance.PlayLegUpClip();
					StartCoroutine(PlayTheAnim(leftlegup));
				}
            }
        }
		
		
		
		
    }

    private void StartListen() {
        toScale.y = 0.2f;
        PlayerChar.GetComponent<Animation>().CrossFade("Listen");
    }

    private void StartTalking() {
        toScale.y = 0.1f;
		isTalking = true;
    }

    private void StopTalking() {
        toScale.y = 1.0f;
		isTalking = false;
		PlayerChar.GetComponent<Animation>().CrossFade("Idle");
    }

    /// <summary>
    /// Any level above the repeater's mute threshold lands here; the level itself is not used.
    /// </summary>
    private void Talk(float sound) {
        PlayerChar.GetComponent<Animation>().CrossFade("Talk");
    }

    private void Mute(float sound) {
        toScale.y = 1.2f;
    }
	
	/// <summary>
	/// Holds the shared flag for exactly the clip's length, which blocks further taps and pauses
	/// the repeater, then returns to Idle.
	/// </summary>
	private IEnumerator PlayTheAnim(AnimationClip anim)
	{
		PlayAnimScript.isAnimPlaying = true;
		PlayerChar.GetComponent<Animation>().CrossFade(anim.name);
		yield return new WaitForSeconds(anim.length);
		PlayAnimScript.isAnimPlaying = false;
		PlayerChar.GetComponent<Animation>().CrossFade("Idle");
	}
	

}
