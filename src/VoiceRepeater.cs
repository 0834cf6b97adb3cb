/*
 * Records the microphone into a one-second looping clip, waits for speech, buffers the speech and
 * plays it back at a raised pitch. Each Update copies the whole ring into samplesToTest. Listen
 * then looks for a run of loud samples to start recording. RecordSound appends the samples between
 * posSamplesToPlay and the microphone write head to data. After maxLoopWithoutRecord quiet frames,
 * data becomes a new clip that the AudioSource plays, and CheckSamplesToLips raises talking or
 * mute events from its peak level. StartTalking must be called first, and updates are skipped for
 * six seconds after Start and while PlayAnimScript.isAnimPlaying is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VoiceRepeater : MonoBehaviour {
    public delegate void VoiceRepeaterEvent();
    /// <summary>
    /// Receives the peak level found by CheckSamplesToLips, or -1 when no new samples were played
    /// since the last check.
    /// </summary>
    public delegate void TalkEvent(float volumen);

    private event VoiceRepeaterEvent startListenEvent;
    private event VoiceRepeaterEvent startTalkingEvent;
    private event VoiceRepeaterEvent endTalkingEvent;

    private event TalkEvent talkingEvent;
    private event TalkEvent talkingLevelMuteEvent;

    private bool isDebug;
    public bool IsDebug { get { return isDebug; } set { isDebug = value; } }

    private AudioSource audioSource;
    private AudioClip clip;

    /// <summary>
    /// Copy of the whole microphone ring, refreshed every Update and sized in StartTalking to
    /// samples times channels.
    /// </summary>
    private float[] samplesToTest;

    private bool record;
    private bool playing;

    /// <summary>
    /// Consecutive Updates without detected speech needed to end a recording; at 60 frames per
    /// second the default 30 is half a second.
    /// </summary>
    public int maxLoopWithoutRecord = 30;
    private int loopWithoutRecord;

    /// <summary>
    /// Read position in the ring: the first sample not yet copied into data, or not yet scanned
    /// while idle.
    /// </summary>
    private int posSamplesToPlay;

    private float timeToStartRecord;

    /// <summary>
    /// Microphone write position, taken from Microphone.GetPosition each Update.
    /// </summary>
    private int posLastSample;

    /// <summary>
    /// Samples of the current utterance; replaced by a new list when speech starts and played back
    /// as a mono 44100 Hz clip.
    /// </summary>
    private List<float> data = new List<float>();

    /// <summary>
    /// Loudness threshold on the -1 to 1 sample scale; detection compares absolute values, while
    /// the lip check compares signed peaks.
    /// </summary>
    public float mute = 0.008f;
    public float timeToListenAgain = 1.0f;
    public float initialTimeToListen = 2f;

    private bool start;

    /// <summary>
    /// Playback position reached by the previous lip check; it indexes into data.
    /// </summary>
    private int lastSampleLips;

    private float nextAnimation;

    /// <summary>
    /// Time at which speech is treated as over, set to maxTimeTalking seconds after recording
    /// starts; 0 means no limit is active.
    /// </summary>
    private float endTimeToTalking;

    /// <summary>
    /// Cleared by StartTalking and when playback starts; Update sets it again once the source is
    /// silent and timeToStartRecord has passed.
    /// </summary>
    private bool readyToRecord = true;
    public float timeBetweenEvents = 0.02f;
    public float maxTimeTalking = 30;

    private string microphone;
	
	/// <summary>
	/// True on frames in which RecordSound runs; ExampleVoiceRepeater reads it so that Idle does
	/// not replace Listen.
	/// </summary>
	public bool isListening;
	private bool isInitDelayOver;

    void Start() {
        audioSource = base.gameObject.GetComponent<AudioSource>();
        nextAnimation = 0;
		StartCoroutine(InitDelay());
    }

    #region Main Funcs
    public string[] GetAvailableMicrophones() {
        return Microphone.devices;
    }

    public void StopTalking() {
        samplesToTest = null;
        data = null;
        Microphone.End(microphone);
        audioSource.Stop();
        start = false;
		isListening = false;
    }

    public void StartTalking(string microphone = null, int frequency = 44100) {
		isListening = false;
        // An empty name becomes null, which Microphone treats as the default device.
        if (microphone == string.Empty)
            microphone = null;

        int minFreq;
        int maxFreq;
        Microphone.GetDeviceCaps(microphone, out minFreq, out maxFreq);

        // When the device reports 0 and 0, any positive rate counts as out of range here and 44100
        // is used.
        if (frequency < minFreq || frequency > maxFreq)
            frequency = 44100;

        // Loops a one-second buffer, so positions wrap to 0 after clip.samples samples; at 44100
        // Hz mono that is 44100.
        clip = Microphone.Start(microphone, true, 1, frequency);
        this.microphone = microphone;
        samplesToTest = new float[clip.samples * clip.channels];
        record = false;
        playing = false;
        readyToRecord = false;
        loopWithoutRecord = 0;

        posSamplesToPlay = 0;
        posLastSample = 0;
        endTimeToTalking = 0;

        // The first listening starts initialTimeToListen seconds after this call, once the source
        // is silent.
        timeToStartRecord = Time.time + initialTimeToListen;
        start = true;
    }
	
	private IEnumerator InitDelay()
	{
		yield return new WaitForSeconds(6);
		isInitDelayOver = true;
	}

    private void Update() {
		
		if(PlayAnimScript.isAnimPlaying)
		{
			return;
		}
		
        if (!start) return;
		if(!isInitDelayOver) return;

        posLastSample = Microphone.GetPosition(microphone);

        // Reads the whole ring from index 0, so wrapped positions hold this frame's data.
        clip.GetData(samplesToTest, 0);

        Listen();

        if (record) {
            RecordSound();
        }
		else
		{
			isListening = false;
		}

        if (audioSource.isPlaying && nextAnimation <= Time.time) {
            
            CheckSamplesToLips();
        }


        if (!audioSource.isPlaying) {
            // playing is set when a recording ends, so this runs once when playback stops;
            // listening then waits timeToListenAgain seconds.
            if (playing) {
                if (endTalkingEvent != null)
                    endTalkingEvent.Invoke();

                timeToStartRecord = Time.time + timeToListenAgain;
                playing = false;
            }

            if (Time.time > timeToStartRecord) {
                readyToRecord = true;   
            }
        }
    }

    private void RecordSound() {
		isListening = true;
		
		if(PlayAnimScript.isAnimPlaying)
		{
			return;
		}
		
        // posMaxSamples is the buffer length, the end of the ring; posLastSample is the write head.
        int posMaxSamples = samplesToTest.Length;

        // Example: with 44100 samples, read position 44000 and write head 500, this copies 44000
        // to 44099, resets to 0, then copies 0 to 499: 600 samples in order.
        if (posSamplesToPlay > posLastSample) {
            CopySamples(posSamplesToPlay, posMaxSamples);
            posSamplesToPlay = 0;
        }

        CopySamples(posSamplesToPlay, posLastSample);
        posSamplesToPlay = posLastSample;
    }

    /// <summary>
    /// Copies indices ini up to but not including max; when ini is at or past max nothing is added.
    /// </summary>
    private void CopySamples(int ini, int max) {
        for (int i = ini; i < max; i++) {
            data.Add(samplesToTest[i]);
        }
    }

    private void CheckSamplesToLips() {
        // timeSamples is the play position in the clip built from data, one sample per entry, so
        // it indexes data directly.
        int sample = this.audioSource.timeSamples;
        // Starting at -1 means an empty range, such as a new clip whose position is behind the
        // last check, sends -1 to the mute event.
        float level = -1;
        for (int i = lastSampleLips; i < sample; i++) {
            // Takes the largest signed value, so negative swings do not raise the level.
            level = Mathf.Max(level, data[i]);
        }

        if(level > mute)
        {
            if (talkingEvent != null)
            {
                talkingEvent.Invoke(level);
            }
        }
        else
        {
            if (talkingLevelMuteEvent != null)
            {
                talkingLevelMuteEvent.Invoke(level);
            }
        }
        lastSampleLips = sample;
    }
    #endregion
    #region Internal Record and CheckSpeak Funcs
    /// <summary>
    /// Returns the index where a loud run is found, or -1 when there is none.
    /// </summary>
    private int CheckSpeak() {
        int posFirstSample;

        int posMaxSamples = samplesToTest.Length;

        // Once maxTimeTalking has passed, speech is reported as absent, so the quiet counter runs
        // and ends even continuous recording.
        if (Time.time >= endTimeToTalking && endTimeToTalking != 0)
            return -1;

        if (posSamplesToPlay > posLastSample) {
            posFirstSample = LoopCheckSpeak(posSamplesToPlay, posMaxSamples);
            if (posFirstSample > 0)
                return posFirstSample;
        }

        posFirstSample = LoopCheckSpeak(posSamplesToPlay, posLastSample);

        return posFirstSample;
    }

    /// <summary>
    /// Returns the index of the sixth consecutive sample whose absolute value reaches mute, else
    /// -1; with mute 0.008 and loud samples from index 100, it returns 105, and one quiet sample
    /// restarts the count.
    /// </summary>
    private int LoopCheckSpeak(int ini, int max) {
        float sample;
        int count = 0;
        for (int i = ini; i < max; i++) {
            sample = Mathf.Abs(samplesToTest[i]);

            if (sample >= mute) {
                count++;
                if (count > 5)
                {
                    return i;
                }
            }
            else
            {
                count = 0;
            }
        }
        return -1;
    }
    #endregion
    private void Listen() {
		
		if(PlayAnimScript.isAnimPlaying)
		{
			return;
		}
		
        if (readyToRecord) {
            int posFirstSample = CheckSpeak();

            // Recording starts at the found index, so the five loud samples before it are left out
            // of data.
            if (!record && posFirstSample >= 0) {
                if (posFirstSample >= 0) {
                    endTimeToTalking = Time.time + maxTimeTalking;
                    data = new List<float>();

                    if (startListenEvent != null) {
                        startListenEvent.Invoke();
                    }
					
					// Pitch applies to the later playback: a one-second recording plays in about
					// 0.61 seconds at a higher voice.
					GetComponent<AudioSource>().pitch = 1.65f;																		

                    posSamplesToPlay = posFirstSample;

                    record = true;
                    return;
                }
            }
            else if (posFirstSample < 0) {
                if (!record) {
                    // While idle and quiet, the read position follows the write head, so the next
                    // scan covers only new samples.
                    posSamplesToPlay = posLastSample;
                }
                else {
                    // Example: with the default 30, the thirtieth consecutive frame without speech
                    // ends the recording and starts playback.
                    if (record) {
                        loopWithoutRecord++;
						if(loopWithoutRecord >= maxLoopWithoutRecord)
						{
							endTimeToTalking = 0;
							record = false;
							playing = true;
							readyToRecord = false;
							loopWithoutRecord = 0;
							if (startTalkingEvent != null)
							{
								startTalkingEvent.Invoke();
							}
							
							// Copies the samples up to the write head once more, because record is
							// now false and Update will not call RecordSound this frame.
							RecordSound();
							
							// The rate is fixed at 44100 whatever frequency StartTalking used, and
							// the clip holds exactly data.Count samples in one channel.
							audioSource.clip = AudioClip.Create(string.Empty, data.Count, 1, 44100, false, false);
							audioSource.clip.SetData(data.ToArray(), 0);
							audioSource.Play();
						}
                    }
                }
            }
            else
            {
                // Speech found during recording resets the counter, so only unbroken quiet ends
                // it.
                loopWithoutRecord = 0;
            }
        }
    }

    /// <summary>
    /// Handlers are added to a multicast event; registering the same one twice makes it run twice.
    /// </summary>
    public void RegisterStartListen(VoiceRepeaterEvent callback) {
        startListenEvent += callback;
    }

    public void RegisterStartTalking(VoiceRepeaterEvent callback) {
        startTalkingEvent += callback;
    }

    public void RegisterEndTalking(VoiceRepeaterEvent callback) {
        endTalkingEvent += callback;
    }

    public void RegisterTalking(TalkEvent callback) {
        talkingEvent += callback;
    }

    public void RegisterTalkingLevelMute(TalkEvent callback) {
        talkingLevelMuteEvent += callback;
    }

    /// <summary>
    /// Removes one registration of the handler; removing one that is not registered changes
    /// nothing.
    /// </summary>
    public void UnRegisterStartListen(VoiceRepeaterEvent callback) {
        startListenEvent -= callback;
    }

    public void UnRegisterStartTalking(VoiceRepeaterEvent callback) {
        startTalkingEvent -= callback;
    }

    public void UnRegisterEndTalking(VoiceRepeaterEvent callback) {
        endTalkingEvent -= callback;
    }

    public void UnRegisterTalking(TalkEvent callback) {
        talkingEvent -= callback;
    }

    public void UnRegisterTalkingLevelMute(TalkEvent callback) {
        talkingLevelMuteEvent -= callback;
    }
}
