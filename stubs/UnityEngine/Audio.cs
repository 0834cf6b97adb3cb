// A plain stand-in of the Unity engine, written from this project's calls: clips, sources that play
// for samples / (frequency x pitch) of game time, and one microphone that the host feeds.
using System;
using System.Globalization;

namespace UnityEngine {
    public sealed class AudioClip : Object {
        internal float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        /// <summary>
        /// Reads from the offset on, wrapping past the end as a looping buffer does.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples) {
            for (int i = 0; i < data.Length; i++) {
                data[i] = this.data[(offsetSamples * channels + i) % this.data.Length];
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples) {
            for (int i = 0; i < data.Length; i++) {
                this.data[(offsetSamples * channels + i) % this.data.Length] = data[i];
            }
            return true;
        }
    }

    public sealed class AudioSource : Component {
        private long startFrame;
        private double rate;

        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        private double played { get { return (Time.frame - startFrame) / 60.0 * rate; } }

        /// <summary>
        /// The playback position, always below the clip's samples.
        /// </summary>
        public int timeSamples {
            get { return (int)(loop ? played % clip.samples : Math.Min(played, clip.samples - 1)); }
        }

        public void Play() {
            if (clip == null) return;
            startFrame = Time.frame;
            rate = clip.frequency * (double)pitch;
            isPlaying = true;
            Host.Print(string.Format(CultureInfo.InvariantCulture, "{0} plays \"{1}\" ({2} samples, pitch {3}, volume {4})", name, clip.name, clip.samples, pitch, volume));
        }

        public void Stop() {
            if (isPlaying) {
                isPlaying = false;
                Host.Print(name + " stops \"" + clip.name + "\"");
            }
        }

        internal void Advance() {
            if (isPlaying && !loop && played >= clip.samples) {
                isPlaying = false;
                Host.Print(name + " ends \"" + clip.name + "\"");
            }
        }
    }

    /// <summary>
    /// One device. From Start on, it writes frequency x elapsed game time samples into its clip,
    /// wrapping when it loops: what the host handed it, else silence.
    /// </summary>
    public static class Microphone {
        internal static AudioClip clip;
        private static bool loop;
        private static long startFrame;
        private static long written;
        private static float[] heard = new float[0];
        private static long heardFrame;

        public static string[] devices { get { return new[] { "Built-in Microphone" }; } }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) {
            minFreq = 8000;
            maxFreq = 48000;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) {
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
            Microphone.loop = loop;
            startFrame = Time.frame;
            written = 0;
            Host.Print("microphone starts at " + frequency + " Hz");
            return clip;
        }

        public static void End(string deviceName) {
            if (clip != null) {
                clip = null;
                Host.Print("microphone ends");
            }
        }

        /// <summary>
        /// The write head.
        /// </summary>
        public static int GetPosition(string deviceName) {
            return clip == null ? 0 : (int)(written % clip.samples);
        }

        internal static void Hear(float[] samples) {
            heard = samples;
            heardFrame = Time.frame;
        }

        internal static void Advance() {
            if (clip == null) return;
            long end = (Time.frame - startFrame) * clip.frequency / 60;
            if (!loop) end = Math.Min(end, clip.samples);
            long first = (heardFrame - startFrame) * clip.frequency / 60;
            for (; written < end; written++) {
                long i = written - first;
                clip.data[written % clip.samples] = i >= 0 && i < heard.Length ? heard[i] : 0;
            }
        }
    }
}
