/*
 * Drives the example through Commands and Host frames and checks the outcome mostly from the text
 * that Host.Print writes. The constructor clears the engine's static state, sends Console output
 * into a StringWriter and builds the scenes, so each test begins at frame 1 with the Character
 * scene just built. Sound makes sine test signals, Join strings them together in time, and Loud
 * counts samples of at least 0.008 in size. Printed and Played cut the wanted part out of logged
 * lines. Tests advance game time with wait commands and feed the microphone through Host.Hear at
 * the moment they choose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs, through the example's scenes and commands and the real scripts. The engine and the
/// scripts keep static state, so every test is in this one class, which xunit runs one test at a
/// time, and each starts from a reset.
/// </summary>
public class GameTests {
    /// <summary>
    /// Once the constructor redirects Console.Out, this receives every printed line, such as "
    /// 7.50s Player animation Listen".
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xunit builds a new instance for each test, so this runs before every one. The reset comes
    /// first because Scenes.Start adds objects to the list it clears, and the console is redirected
    /// before the level load prints.
    /// </summary>
    public GameTests() {
        Host.Reset();
        // Host.Reset doesn't touch this static field of a script, so it is cleared here.
        PlayAnimScript.isAnimPlaying = false;
        Console.SetOut(log);
        Scenes.Start();
    }

    private static void Do(params string[] lines) {
        foreach (string line in lines) {
            Commands.Run(line);
        }
    }

    /// <summary>
    /// A 440 Hz tone at the level for the time; level 0 is silence.
    /// </summary>
    private static float[] Sound(float level, float seconds) {
        // Gives (int)(seconds × 44100) samples of level × sin(2π·440·i/44100), for example 26460
        // for 0.6 s. With level 0 it is that much silence.
        return Enumerable.Range(0, (int)(seconds * 44100)).Select(i => level * (float)Math.Sin(2 * Math.PI * 440 * i / 44100)).ToArray();
    }

    private static float[] Join(params float[][] parts) {
        return parts.SelectMany(part => part).ToArray();
    }

    private static int Loud(float[] samples) {
        // A tone peaks at its level but passes near zero, so a 0.3 tone counts slightly fewer loud
        // samples than its length and a 0.005 tone counts none.
        return samples.Count(sample => Math.Abs(sample) >= 0.008f);
    }

    private static int Loud(AudioClip clip) {
        float[] samples = new float[clip.samples];
        // Reads the whole clip from offset 0, one value per sample for a mono clip.
        clip.GetData(samples, 0);
        return Loud(samples);
    }

    /// <summary>
    /// The rest of each printed line that holds the text, in order.
    /// </summary>
    private List<string> Printed(string text) {
        // Splits on '\n' and keeps what follows the first match, trimmed, which also drops a
        // trailing '\r'. For "Player animation", the line "  7.50s Player animation Listen" gives
        // "Listen".
        return log.ToString().Split('\n').Where(l => l.Contains(text)).Select(l => l.Substring(l.IndexOf(text) + text.Length).Trim()).ToList();
    }

    private List<string> Played(string source) {
        // The search text ends with the opening quote, so the rest up to the next quote is the
        // clip name: BGM plays "HiClip" (… gives HiClip, and a clip with an empty name gives "".
        return Printed(source + " plays \"").Select(rest => rest.Substring(0, rest.IndexOf('"'))).ToList();
    }

    /// <summary>
    /// How many handlers the repeater on the object calls at speech start.
    /// </summary>
    private static int StartListenHandlers(string name) {
        // Reads the private delegate by reflection, and GetInvocationList counts a handler once
        // per registration. With no handlers the field is null and the call throws. Find sees
        // active objects only.
        FieldInfo handlers = typeof(VoiceRepeater).GetField("startListenEvent", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((Delegate)handlers.GetValue(GameObject.Find(name).GetComponent<VoiceRepeater>())).GetInvocationList().Length;
    }

    [Fact]
    public void VoiceIsEchoedWholeAtAHigherPitchWithItsEvents() {
        VoiceRepeater repeater = GameObject.Find("Character").GetComponent<VoiceRepeater>();
        List<string> events = new List<string>();
        repeater.RegisterStartListen(() => events.Add("StartListen"));
        repeater.RegisterStartTalking(() => events.Add("StartTalking"));
        repeater.RegisterTalking(level => events.Add("Talking"));
        repeater.RegisterTalkingLevelMute(level => events.Add("Mute"));
        repeater.RegisterEndTalking(() => events.Add("EndTalking"));
        float[] voice = Sound(0.3f, 0.6f);
        // The voice comes after 7 s because speech in the first six seconds isn't echoed.
        Do("wait 7");
        Host.Hear(voice);
        Do("wait 3");

        // Keeps an event only where it differs from the one before, so an event raised on many
        // frames in a row counts once.
        Assert.Equal(new[] { "StartListen", "StartTalking", "Mute", "Talking", "Mute", "EndTalking" }, events.Where((e, i) => i == 0 || e != events[i - 1]));
        AudioSource echo = GameObject.Find("Character").GetComponent<AudioSource>();
        // The echo must be mono at 44100 Hz and be played at pitch 1.65.
        Assert.Equal((1, 44100, 1.65f), (echo.clip.channels, echo.clip.frequency, echo.pitch));
        // The echo must hold exactly five loud samples fewer than the voice heard.
        Assert.Equal(Loud(voice) - 5, Loud(echo.clip));
        // The echo clip has an empty name and must be played exactly once.
        Assert.Equal("(" + echo.clip.samples + " samples, pitch 1.65, volume 1)", Printed("Character plays \"\"").Single());
    }

    [Fact]
    public void QuietSoundClicksAndSpeechInTheFirstSixSecondsAreNotEchoed() {
        // Heard from frame 1, this gives silence to about 3 s and the 0.3 tone to 5 s. After more
        // silence comes a 0.005 tone from 7 to 8 s, then silence, then a five-sample click of 0.5
        // near 9 s, about 0.1 ms long.
        Host.Hear(Join(Sound(0, 3), Sound(0.3f, 2), Sound(0, 2), Sound(0.005f, 1), Sound(0, 1), new[] { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f }));
        Do("wait 12");

        // Any printed line containing Listen, such as the Listen animation, fails this.
        Assert.Empty(Printed("Listen"));
        Assert.Empty(Played("Character"));
    }

    [Fact]
    public void RecordingStopsAfterMaxTimeTalking() {
        Do("wait 7");
        Host.Hear(Sound(0.3f, 35));
        // The 35-second tone outlasts the wait, so recording can only have stopped by itself.
        Do("wait 31");

        AudioSource echo = GameObject.Find("Character").GetComponent<AudioSource>();
        Assert.True(echo.isPlaying);
        // 735 samples is one frame at 44100 Hz (44100 / 60), so the echo must last 30.5 s to
        // within a frame: 1344315 to 1345785 samples.
        Assert.InRange(echo.clip.samples, 30.5 * 44100 - 735, 30.5 * 44100 + 735);
    }

    [Fact]
    public void SecondShorterUtteranceIsEchoedWholeAndTalks() {
        AudioSource echo = GameObject.Find("Character").GetComponent<AudioSource>();
        List<AudioClip> echoes = new List<AudioClip>();
        GameObject.Find("Character").GetComponent<VoiceRepeater>().RegisterEndTalking(() => echoes.Add(echo.clip));
        float[] first = Sound(0.3f, 0.8f), second = Sound(0.3f, 0.2f);
        // The first recording ends about 0.3 s into the microphone's one-second buffer; the second
        // utterance comes after the echo and a second, in the first 0.25 s of the buffer.
        Do("wait 7");
        Host.Hear(Join(first, Sound(0, 3.25f), second));
        Do("wait 6");

        // Each echo must lose exactly five loud samples, as the single echo does in the first
        // test.
        Assert.Equal(new[] { Loud(first) - 5, Loud(second) - 5 }, echoes.Select(Loud));
        // Two full cycles of Idle, Listen and Talk, ending at Idle.
        Assert.Equal(new[] { "Idle", "Listen", "Talk", "Idle", "Listen", "Talk", "Idle" }, Printed("Player animation"));
    }

    [Fact]
    public void CharacterFollowsTheVoiceOnceTheMicrophoneIsAllowed() {
        Host.MicrophoneAllowed = false;
        // While permission is refused the microphone must never start, even with a tone at 7 s,
        // and the player stays Idle.
        Host.Hear(Join(Sound(0, 7), Sound(0.3f, 0.6f)));
        Do("wait 9");
        Assert.Empty(Printed("microphone starts"));
        Assert.Equal(new[] { "Idle" }, Printed("Player animation"));

        Host.MicrophoneAllowed = true;
        // This tone comes 2.5 s after permission returns, inside the 5-second wait.
        Host.Hear(Join(Sound(0, 2.5f), Sound(0.3f, 0.6f)));
        Do("wait 5");

        Assert.Single(Printed("microphone starts"));
        Assert.Equal(new[] { "Idle", "Listen", "Talk", "Idle" }, Printed("Player animation"));
        // Exactly one start-listen handler must be on the repeater once permission arrives.
        Assert.Equal(1, StartListenHandlers("Character"));

        Host.MicrophoneAllowed = false;
        // The tap's OnClick runs before the frame's pending load, so Sprite loads within the tap's
        // own frame, while permission is still refused.
        Do("tap ToSprite", "wait 1");
        Host.MicrophoneAllowed = true;
        Do("wait 1");
        // The Mouth repeater must also end up with exactly one handler.
        Assert.Equal(1, StartListenHandlers("Mouth"));
    }

    [Fact]
    public void TapsOnTheCharacterPlayTheirAnimationOneAtATime() {
        // The RLeg tap right after the first head tap must do nothing while HeadHit runs. The
        // second head tap, after 1 s, gives HeadHitFall.
        Do("tap Head", "tap RLeg", "wait 1", "tap Head", "wait 1.5", "tap RLeg", "wait 1", "tap LLeg", "wait 1");
        // At z 200 the head is still on the ray from (0, 2), 199.5 units away, yet the expected
        // lists gain nothing from this tap.
        GameObject.Find("Head").transform.position = new Vector3(0, 2, 200);
        Do("tap Head", "wait 1");

        Assert.Equal(new[] { "Idle", "HeadHit", "Idle", "HeadHitFall", "Idle", "RightLegUp", "Idle", "LeftLegUp", "Idle" }, Printed("Player animation"));
        Assert.Equal(new[] { "HeadHitClip", "HeadHitFallClip", "LegTouchClip", "LegTouchClip" }, Played("BGM"));
    }

    [Fact]
    public void ActionButtonsStopTheEchoAndPlayTheirAnimationAndClip() {
        Do("wait 7");
        Host.Hear(Sound(0.3f, 2));
        // The echo of the 2-second voice is playing when Dance is tapped, and exactly one stop of
        // it may be printed. Clap, tapped while Dance runs, shows up only later in the lists.
        Do("wait 3", "tap Dance", "tap Clap");
        Assert.Single(Printed("Character stops"));
        Do("wait 2.5", "tap RocketSlide");
        // Camera.main takes the first active MainCamera-tagged object, so SlideCam being main
        // means Main Camera is hidden. Finding SlideAnim means it is shown.
        Assert.Equal((true, "SlideCam"), (GameObject.Find("SlideAnim") != null, Camera.main.name));
        Do("wait 2");
        Assert.Equal((false, "Main Camera"), (GameObject.Find("SlideAnim") != null, Camera.main.name));
        foreach (string button in new[] { "Clap", "Mock", "ROFL", "Hi", "Sleep", "FaceDown" }) {
            Do("tap " + button, "wait 2");
        }

        Assert.Equal(new[] { "DanceClip", "SlidingClip", "ClappingClip", "MockClip", "ROFLClip", "HiClip", "SleepingClip", "FaceDownClip" }, Played("BGM"));
        // SkipWhile drops the Idle, Listen and Talk lines of the voice part that come before
        // Dance.
        Assert.Equal(new[] { "Dance", "Idle", "RocketSlide", "Idle", "Clap", "Idle", "Mock", "Idle", "ROFL", "Idle", "Hi", "Idle", "Sleep", "Idle", "FaceDown", "Idle" }, Printed("Player animation").SkipWhile(a => a != "Dance"));
    }

    [Fact]
    public void SpriteMouthShowsTheVoiceState() {
        // Only marks the level pending, and the first frame of the wait loads it.
        Application.LoadLevel("Sprite");
        Do("wait 7");
        // Three 0.3 s steps at falling levels of 0.3, 0.05 and 0.02, then silence.
        Host.Hear(Join(Sound(0.3f, 0.3f), Sound(0.05f, 0.3f), Sound(0.02f, 0.3f)));
        Do("wait 3");

        // Substring(8) drops the time prefix of six characters, the s and a space, as in "  7.50s
        // ".
        string[] shown = log.ToString().Split('\n').SkipWhile(l => !l.Contains("level Sprite")).Where(l => l.Contains("Hear") || l.Contains("Listening") || l.Contains("Talking") || l.Contains("sprite")).Select(l => l.Substring(8).Trim()).ToArray();
        Assert.Equal(new[] {
            "Listening hidden", "Talking hidden", "Hear colour RGBA(1, 0, 0, 1)", "Listening shown",
            "Hear colour RGBA(0, 1, 0, 1)", "Listening hidden", "Talking shown",
            "Mouth sprite Mouth3", "Mouth sprite Mouth2", "Mouth sprite Mouth1", "Mouth sprite Mouth0", "Talking hidden"
        }, shown);
    }

    [Fact]
    public void SceneChangeKeepsTheMusicAndSoundManagers() {
        GameObject bgm = GameObject.Find("BGM"), vfx = GameObject.Find("VFX");
        // At z 1, Clap sits in front of ToSprite's box at (6, 4, 5). The ray from (6, 4) meets
        // Clap 0.5 units away against 4.5 for ToSprite, so the tap hits Clap and the level stays
        // Character.
        GameObject.Find("Clap").transform.position = new Vector3(6, 4, 1);
        Do("tap ToSprite", "wait 2");
        Assert.Equal("Character", Application.loadedLevelName);

        GameObject.Find("Clap").transform.position = new Vector3(-7, -4, 5);
        Do("tap ToSprite");
        Assert.Equal("Sprite", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Character"));
        // The same two objects survive the load, and the managers' static instances still point to
        // them.
        Assert.Equal((bgm, vfx), (BGMManager.instance.gameObject, VFXManager.instance.gameObject));

        Do("wait 1", "tap ToCharacter", "wait 1");
        Assert.Equal("Character", Application.loadedLevelName);
        Assert.Equal((bgm, vfx), (BGMManager.instance.gameObject, VFXManager.instance.gameObject));
    }

    [Fact]
    public void CharacterSoundsFollowTheMusicSetting() {
        // send passes 0.5 as a float, which the call converts to the method's parameter type.
        Do("send BGM SetVolume 0.5");
        Assert.Equal(0.5f, GameObject.Find("BGM").GetComponent<AudioSource>().volume);
        foreach (string method in new[] { "PlayGameIntro", "PlayHiClip", "PlayDanceClip", "PlayMockClip", "PlayClappingClip", "PlayROFLClip", "PlaySlidingClip", "PlayFaceDownClip", "PlaySleepingClip", "PlayHeadhitClip", "PlayHeadhitFallClip", "PlayLegUpClip" }) {
            Do("send BGM " + method);
        }
        // send commands run no frames, so LegTouchClip is still playing when StopMusic stops it.
        // With music off in preferences, PlayHiClip must play nothing, and ContinueMusic plays
        // LegTouchClip again, as the last expected entry shows.
        Do("send BGM StopMusic", "pref PREFS_MUSIC_STATE 0", "send BGM PlayHiClip", "send BGM ContinueMusic");

        Assert.Equal(new[] { "Gameintro", "HiClip", "DanceClip", "MockClip", "ClappingClip", "ROFLClip", "SlidingClip", "FaceDownClip", "SleepingClip", "HeadHitClip", "HeadHitFallClip", "LegTouchClip", "LegTouchClip" }, Played("BGM"));
        // Every play must print volume 1, even after SetVolume 0.5.
        Assert.All(Printed("BGM plays"), line => Assert.EndsWith("pitch 1, volume 1)", line));
        Assert.Equal(new[] { "\"LegTouchClip\"" }, Printed("BGM stops"));
        Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().loop);
    }

    [Fact]
    public void InterfaceSoundsFollowTheSoundSetting() {
        // A stop prints only for a playing source and no frames run, so the second stop means
        // ContinueSound played the click again. The last PlayButtonClick, made after the sound
        // setting went to 0, must play nothing. The music setting alone doesn't hold the click
        // back.
        Do("pref PREFS_MUSIC_STATE 0", "send VFX PlayButtonClick", "send VFX StopSound", "send VFX ContinueSound");
        Do("pref PREFS_SOUND_STATE 0", "send VFX StopSound", "send VFX PlayButtonClick");

        Assert.Equal(new[] { "ButtonClick", "ButtonClick" }, Played("VFX"));
        Assert.Equal(2, Printed("VFX stops").Count);
        Assert.Empty(Played("BGM"));
    }

    [Fact]
    public void RepeaterCallsReachTheMicrophoneAndTheHandlers() {
        VoiceRepeater repeater = GameObject.Find("Character").GetComponent<VoiceRepeater>();
        // The repeater must list the microphone's single device.
        Assert.Equal(Microphone.devices, repeater.GetAvailableMicrophones());
        int calls = 0;
        VoiceRepeater.VoiceRepeaterEvent count = () => calls++;
        repeater.RegisterStartListen(count);
        // One handler registered twice runs twice at each speech start, which gives 2 calls.
        repeater.RegisterStartListen(count);
        Do("wait 7");
        // Asks for 96000 Hz, yet every expected microphone line reads 44100 Hz.
        repeater.StartTalking("", 96000);
        Host.Hear(Join(Sound(0, 2.5f), Sound(0.3f, 0.5f)));
        Do("wait 3.6");
        Assert.Equal(2, calls);

        // A single removal leaves one registration, so the next speech start brings the count to
        // 3.
        repeater.UnRegisterStartListen(count);
        // Goes through SendMessage. The echo it stops has an empty name, and listening must be off
        // afterwards.
        Do("send Character StopTalking");
        Assert.Equal(new[] { "\"\"" }, Printed("Character stops"));
        Assert.False(repeater.isListening);
        repeater.StartTalking();
        Host.Hear(Join(Sound(0, 2.5f), Sound(0.3f, 0.5f)));
        Do("wait 3");

        Assert.Equal(3, calls);
        Assert.Equal(new[] { "starts at 44100 Hz", "starts at 44100 Hz", "ends", "starts at 44100 Hz" }, Printed("microphone"));
    }
}
