// A plain stand-in of the Unity engine, written from this project's calls: game time, frames,
// coroutines, input, levels and preferences. Host is the stand-in's own door for the program that
// plays the host's part: it registers scenes, runs frames, clicks, feeds the microphone and resets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
    public static class Host {
        /// <summary>
        /// What Application.HasUserAuthorization answers for the microphone.
        /// </summary>
        public static bool MicrophoneAllowed = true;

        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();

        public static void AddScene(string name, Action build) {
            Application.scenes[name] = build;
        }

        /// <summary>
        /// The microphone hears these samples from now on, and silence after them.
        /// </summary>
        public static void Hear(float[] samples) {
            Microphone.Hear(samples);
        }

        /// <summary>
        /// Presses the mouse at the screen point for one frame.
        /// </summary>
        public static void Click(Vector3 screenPoint) {
            Input.mousePosition = screenPoint;
            Input.pressed = true;
            Frame();
            Input.pressed = false;
        }

        public static void Run(float seconds) {
            for (long end = Time.frame + (long)Math.Round(seconds * 60); Time.frame < end;) {
                Frame();
            }
        }

        /// <summary>
        /// One frame of 1/60 s: the microphone and the sounds catch up with the game time, then
        /// Start, Update, the interface's OnClick, the coroutines and, last, a level load.
        /// </summary>
        public static void Frame() {
            Microphone.Advance();
            Component[] components = GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components).ToArray();
            foreach (AudioSource source in components.OfType<AudioSource>()) {
                source.Advance();
            }
            foreach (Component component in components.Where(c => !c.started)) {
                component.started = true;
                component.Call("Start", null);
            }
            foreach (Component component in components.Where(c => c && c.gameObject.activeSelf)) {
                component.Call("Update", null);
            }
            RaycastHit hit;
            if (Input.pressed && Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
                hit.transform.gameObject.Send("OnClick", null);
            }
            foreach (var waiting in routines.Where(r => Time.now >= r.resumeAt - 1e-9).ToArray()) {
                routines.Remove(waiting);
                if (waiting.owner) Resume(waiting.owner, waiting.routine);
            }
            if (Application.pending != null) {
                Load(Application.pending);
            }
            Time.frame++;
        }

        private static void Load(string level) {
            Application.pending = null;
            foreach (GameObject gameObject in GameObject.all.Where(o => !o.kept).ToArray()) {
                gameObject.Destroy();
            }
            Print("level " + level + " loads");
            Application.loadedLevelName = level;
            Application.scenes[level]();
        }

        /// <summary>
        /// Runs the routine to its next yield; a WaitForSeconds holds it for that much game time.
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
            if (routine.MoveNext()) {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                routines.Add((owner, routine, Time.now + (wait == null ? 0 : wait.seconds)));
            }
        }

        /// <summary>
        /// Every object gone; time, input, preferences and microphone back to new.
        /// </summary>
        public static void Reset() {
            foreach (GameObject gameObject in GameObject.all.ToArray()) {
                gameObject.Destroy();
            }
            routines.Clear();
            Time.frame = 0;
            Input.pressed = false;
            Input.mousePosition = new Vector3();
            PlayerPrefs.values.Clear();
            Microphone.clip = null;
            Microphone.Hear(new float[0]);
            MicrophoneAllowed = true;
            Application.pending = null;
            Application.loadedLevelName = null;
        }

        /// <summary>
        /// Prints what a player would see or hear, with the game time.
        /// </summary>
        internal static void Print(string text) {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:0.00}s {1}", Time.time, text));
        }
    }

    public static class Time {
        internal static long frame;
        internal static double now { get { return frame / 60.0; } }

        public static float time { get { return (float)now; } }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public enum UserAuthorization {
        Microphone = 2
    }

    public static class Application {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// Loads the level at the end of this frame.
        /// </summary>
        public static void LoadLevel(string name) {
            pending = name;
        }

        public static bool HasUserAuthorization(UserAuthorization mode) {
            return Host.MicrophoneAllowed;
        }
    }

    public static class Input {
        internal static bool pressed;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) {
            return button == 0 && pressed;
        }
    }

    public static class PlayerPrefs {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }
    }
}
