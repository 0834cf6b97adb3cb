using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands: wait SECONDS, mic FILE.wav, tap NAME, send NAME METHOD [NUMBER] and
/// pref KEY VALUE. An unknown command or name gets one line saying so.
/// </summary>
public static class Commands {
    public static void Run(string line) {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return;
        GameObject target = word.Length > 1 ? GameObject.Find(word[1]) : null;
        try {
            if (word[0] == "wait" && word.Length == 2) {
                Host.Run(float.Parse(word[1], CultureInfo.InvariantCulture));
            } else if (word[0] == "mic" && word.Length == 2) {
                Host.Hear(ReadWav(word[1]));
            } else if (word[0] == "tap" && target != null) {
                Host.Click(Camera.main.WorldToScreenPoint(target.transform.position));
            } else if (word[0] == "send" && target != null && word.Length >= 3) {
                target.SendMessage(word[2], word.Length > 3 ? float.Parse(word[3], CultureInfo.InvariantCulture) : null);
            } else if (word[0] == "pref" && word.Length == 3) {
                PlayerPrefs.SetInt(word[1], int.Parse(word[2]));
            } else {
                Console.WriteLine("unknown command or name: " + line);
            }
        } catch (Exception e) when (e is FormatException || e is IOException) {
            Console.WriteLine("cannot do '" + line + "': " + e.Message);
        }
    }

    /// <summary>
    /// The samples of a 16-bit PCM mono WAV file, as floats from -1 to 1.
    /// </summary>
    private static float[] ReadWav(string path) {
        byte[] bytes = File.ReadAllBytes(path);
        int chunk = 12;
        while (Encoding.ASCII.GetString(bytes, chunk, 4) != "data") {
            chunk += 8 + BitConverter.ToInt32(bytes, chunk + 4);
        }
        long count = Math.Min(BitConverter.ToUInt32(bytes, chunk + 4), bytes.Length - chunk - 8) / 2;
        float[] samples = new float[count];
        for (int i = 0; i < count; i++) {
            samples[i] = BitConverter.ToInt16(bytes, chunk + 8 + 2 * i) / 32768f;
        }
        return samples;
    }
}
