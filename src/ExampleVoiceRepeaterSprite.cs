/*
 * Shows voice activity with sprites instead of a 3D model. It registers handlers on the
 * VoiceRepeater on the same object. The hear object's material turns red while listening and green
 * while the recording plays back, two debug objects show the current phase, and a mouth sprite is
 * chosen from the playback level. Init retries each frame until microphone permission exists.
 */
using UnityEngine;

public class ExampleVoiceRepeaterSprite : MonoBehaviour {

    private VoiceRepeater repeater;
    public Sprite[] sprites;
    public SpriteRenderer sRender;
    public GameObject hear;
    private bool init;

    /// <summary>
    /// Element 0 is shown while listening and element 1 while talking; both are hidden after init
    /// and when playback ends, so the array needs two entries.
    /// </summary>
    public GameObject[] debugTxt = new GameObject[2];

    void Start() {
        Init();
    }

    private void Init() {

        repeater = GetComponent<VoiceRepeater>();

        // Without microphone permission, Init runs again every frame; the handlers are registered
        // once, when permission is given.
        if (Application.HasUserAuthorization(UserAuthorization.Microphone)) {

            //Registering to voice events, this methods are optimal
            repeater.RegisterStartListen(StartListen);
            repeater.RegisterStartTalking(StartTalking);
            repeater.RegisterEndTalking(StopTalking);
            repeater.RegisterTalking(Talk);
            repeater.RegisterTalkingLevelMute(Mute);

            repeater.StartTalking(null, 44100);
            debugTxt[0].SetActive(false);
            debugTxt[1].SetActive(false);
            init = true;
        }
    }

    void Update() {
        if (!init) {
            Init();
        }
    }

    private void StartListen() {
        hear.GetComponent<Renderer>().material.color = Color.red;
        debugTxt[0].SetActive(true);
        debugTxt[1].SetActive(false);
    }

    private void StartTalking() {
        hear.GetComponent<Renderer>().material.color = Color.green;
        debugTxt[0].SetActive(false);
        debugTxt[1].SetActive(true);
    }

    private void StopTalking() {
        // sprites[0] is the resting sprite shown when playback ends.
        sRender.sprite = sprites[0];
        debugTxt[0].SetActive(false);
        debugTxt[1].SetActive(false);
    }

    private void Talk(float sound) {
        // With mute at 0.008, a level above 0.072 shows sprites[3], above 0.04 shows sprites[2],
        // and anything else shows sprites[1], so the array needs at least four entries.
        if (sound > repeater.mute * 9)
            sRender.sprite = sprites[3];
        else if (sound > repeater.mute * 5)
            sRender.sprite = sprites[2];
        else
            sRender.sprite = sprites[1];
    }

    private void Mute(float sound) {
    }


}
