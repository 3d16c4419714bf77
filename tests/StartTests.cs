/*
 * Starts at Splash and checks that Menu comes up with its buttons, one placeholder song and one
 * interstitial, and that a second GCPlay adds no more GCPlay log events.
 */
using CalsaLio;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartAtSplashReachesMenuWithOneInterstitial()
    {
        Game.Start();
        string shown = Game.Run("wait 5", "show");

        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Contains("button Play", shown);
        Assert.Contains("button Option", shown);
        Assert.Equal(1, Game.Count("Play Song: Placeholder"));
        Assert.Equal(1, Game.Count("GCAdmob:Show Ins"));

        // A second GCPlay (a scene holding one is loaded again) leaves the first one in charge.
        new GameObject("GCPlay again").AddComponent<GCPlay>();
        Host.Step();
        JobCoroutine.make(new int[0].GetEnumerator());
        Game.Run("key Escape");
        Assert.Equal(1, Game.Count("Raise event 'OnAppLogInfo' by CalsaLio.GCPlay"));
        Assert.Empty(Game.Errors);
    }
}
