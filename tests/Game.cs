using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CalsaLio;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, in a fresh engine, with settings and phone songs in a
/// folder of the test run's own.
/// </summary>
public static class Game
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "calsalio-tests-" + Environment.ProcessId);

    static Game()
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
        Environment.SetEnvironmentVariable("DEVICE_MUSIC", null);
    }

    /// <summary>
    /// A new run: every object of the last one destroyed (their OnDestroy unregisters them), the
    /// registry pruned, and the scene loaded. Kept settings stay unless fresh.
    /// </summary>
    public static void Start(string scene = "Splash", bool freshSettings = true)
    {
        Host.Reset();
        GCManager.ClearUp();
        if (freshSettings)
        {
            PlayerPrefs.DeleteAll();
        }
        Scenes.Songs = new SongInfo[0];
        SongScene.songInfoDeviceSelected = null;
        GameInfo.song = null;
        GameInfo.ResetScore();
        FreshStatics();
        Scenes.Register();
        Host.Load(scene);
    }

    /// <summary>
    /// The ad counters as a new process has them.
    /// </summary>
    static void FreshStatics()
    {
        const BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        typeof(MenuScene).GetField("showTimes", all).SetValue(null, 0);
        foreach (var field in typeof(AdShower).GetFields(BindingFlags.Static | BindingFlags.Public))
        {
            var shower = field.GetValue(null);
            typeof(AdShower).GetField("_intersCount", all).SetValue(shower, typeof(AdShower).GetField("_intersCountdown", all).GetValue(shower));
        }
    }

    /// <summary>
    /// Runs the player's commands through the example and returns what they printed.
    /// </summary>
    public static string Run(params string[] commands)
    {
        return string.Join("\n", commands.Select(Program.Run));
    }

    public static int Count(string logged)
    {
        return Host.Logs.Count(l => l.Contains(logged));
    }

    public static string[] Errors
    {
        get { return Host.Logs.Where(l => l.StartsWith("Error")).ToArray(); }
    }

    /// <summary>
    /// A mono 16-bit WAV: a short tone burst every interval seconds, cycling through the
    /// frequencies, so each burst is an onset in its band.
    /// </summary>
    public static string Wav(string name, float seconds, float interval, params float[] frequencies)
    {
        const int rate = 22050;
        var samples = new short[(int)(seconds * rate)];
        int burst = 0;
        for (float t = 0.5f; t < seconds - 0.3f; t += interval, burst++)
        {
            float f = frequencies[burst % frequencies.Length];
            int start = (int)(t * rate);
            for (int k = 0; k < rate / 12 && start + k < samples.Length; k++)
            {
                samples[start + k] = (short)(26000 * Math.Sin(2 * Math.PI * f * k / rate) * Math.Exp(-k / (0.02 * rate)));
            }
        }
        var path = Path.Combine(Folder, name + ".wav");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples.Length * 2);
            foreach (var s in samples) w.Write(s);
        }
        return path;
    }
}
