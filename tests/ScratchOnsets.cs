using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchOnsets
{
    readonly ITestOutputHelper o; public ScratchOnsets(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Dump()
    {
        Game.Start();
        Scenes.Songs = new[] { SongInfo.Create("Clicks", "file:///tmp/music6/Clicks.wav") };
        Game.Run("wait 5", "click Play", "wait 2", "click Clicks", "wait 4");
        var seen = new System.Collections.Generic.HashSet<string>();
        var rc = CalsaLio.GCManager.Get<RhythmController>();
        for (int f = 0; f < 600; f++)
        {
            Host.Step(1);
            foreach (var n in Host.Objects.Select(g => g.GetComponent<FrameNode>()).Where(n => n))
                if (seen.Add(n.Freqency + "@" + n.Index)) o.WriteLine(Time.time.ToString("F2") + " " + rc.rhythmTool.CurrentFrame + " new " + n.Freqency + "@" + n.Index + " Y=" + n.Y);
        }
        o.WriteLine(string.Join("\n", Host.Logs.Where(l => l.Contains("End Play") || l.Contains("Error"))));
    }
}
