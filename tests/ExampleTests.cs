/*
 * Runs the example and sample scenes end to end. The first fact writes a generated wave into a
 * folder exposed as DEVICE_MUSIC, then checks the lines drawn and the song list logged. The second
 * checks the missing-song error and the sorting of lane effects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void ExampleDrawsLowOnsetsAndDriverInfoLogsPhoneSongs()
    {
        string phone = Directory.CreateDirectory(Path.Combine(Game.Folder, "phone")).FullName, wav = Path.Combine(phone, "example.wav");
        File.Copy(Game.Wav("example", 6, 0.25f, 80), wav, true);
        Scenes.ExampleClip = Program.LoadClip(wav);
        Environment.SetEnvironmentVariable("DEVICE_MUSIC", phone);
        // The variable and the clip are cleared in finally, so later facts do not inherit them.
        try
        {
            Game.Start("Example");
            Game.Run("wait 1");
        }
        finally
        {
            Environment.SetEnvironmentVariable("DEVICE_MUSIC", null);
            Scenes.ExampleClip = null;
        }
        var tool = Host.Find("Example").GetComponent<ExampleController>().rhythmTool;
        int Onsets(string band, int frames) => tool.GetResults(band).Skip(tool.CurrentFrame).Take(frames).Count(f => f.onset > 0);
        int low = Onsets("Low", 100);
        Assert.True(low > 5);
        // Lines drawn in the last frame are a fixed 61, plus one per low onset in the next 100
        // frames, plus one per onset in each band's next 20 frames.
        Assert.Equal(61 + low + Onsets("Low", 20) + Onsets("Mid", 20) + Onsets("High", 20), Host.LinesLastFrame);
        Assert.Contains("Log: [{\"songTitle\":\"example\",\"songPath\":\"" + wav + "\"}]", Host.Logs);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BasicLogsMissingDesktopSongAndLaneEffectsSortOnTop()
    {
        Game.Start("Basic");
        Host.Step(2);
        Assert.Contains("Error: RhythmTool: C:\\Users\\Player\\Desktop\\That Big - Yves V_ Blasterjaxx [MP3 320kbps].mp3 not found", Host.Logs);
        Game.Start("Play");
        Host.Step(2);
        foreach (var lane in new[] { "Lower", "Mid", "High" })
        {
            var effect = Host.Find(lane + "Effect").GetComponent<ParticleSystemRenderer>();
            Assert.Equal(("Effects", 5), (effect.sortingLayerName, effect.sortingOrder));
        }
    }
}
