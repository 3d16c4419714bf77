/*
 * Each test drives the menu through the example's commands after a fresh Game.Start, then checks
 * the loaded scene, the logged interstitial and banner calls, the kept settings and the quit flag.
 * Log counts add up over the whole run, so each assertion includes everything logged since the
 * start.
 */
using CalsaLio;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The fixed 3 s wait lets the loading overlay and the scene load finish before the check; with
    /// no commands, Go only waits.
    /// </summary>
    static void Go(string scene, params string[] commands)
    {
        Game.Run(commands);
        Game.Run("wait 3");
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Fact]
    public void MenuOpensSongAndOptionThroughOverlayWithInterstitialFirstAndEveryFourthVisit()
    {
        Game.Start();
        Game.Run("wait 5", "click Option");
        // The Loading overlay appears at once on the click, before the Option scene replaces Menu.
        Assert.NotNull(Host.Find("Loading"));
        Game.Run("wait 3");
        Assert.Equal("Option", Application.loadedLevelName);
        Go("Menu", "click Back");
        Go("Song", "click Play");
        Go("Menu", "click Back");
        Go("Option", "click Option");
        Go("Menu", "click Back");
        // After Option, Song and Option, the count is still the one from reaching Menu; it reaches
        // 2 only after the fourth scene opened from the menu.
        Assert.Equal(1, Game.Count("GCAdmob:Show Ins"));
        Go("Song", "click Play");
        Go("Menu", "click Back");
        Assert.Equal(2, Game.Count("GCAdmob:Show Ins"));
        // Loads Option through SceneLoader instead of the button, with false as the second
        // argument; the scene still ends up with isEscapeToBack set.
        GCManager.Get<SceneLoader>().LoadScene(SceneDefined.Option, false);
        Go("Option");
        Assert.True(GCManager.Get<SceneManager>().isEscapeToBack);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void OptionsAreKeptAndAppliedToAudioAtOnceAndAfterRestart()
    {
        Game.Start();
        Go("Menu", "wait 5");
        Go("Option", "click Option");
        // A fresh run shows the music slider at 0.80, with two decimals.
        Assert.Contains("slider Music: 0.80", Game.Run("show"));
        Game.Run("slide Music 0.3", "slide Sound 0.6", "toggle Effect off", "toggle Vibrate off");
        var audio = GCManager.Get<GCAudio>();
        Assert.Equal(0.3f, audio.playlistVolume);
        Assert.Equal(0.6f, audio.soundVolume);
        // The playlist's AudioSource takes the new music volume at once, with no restart.
        Assert.Equal(0.3f, Host.Find("__playList").GetComponent<AudioSource>().volume);
        Assert.False(GameSetting.EffectEnabled.Value);

        // Restarting without deleting PlayerPrefs must bring back all four settings, in GCAudio,
        // in the playlist source and in the option controls.
        Game.Start(freshSettings: false);
        Go("Menu", "wait 5");
        audio = GCManager.Get<GCAudio>();
        Assert.Equal(0.3f, audio.playlistVolume);
        Assert.Equal(0.6f, audio.soundVolume);
        Assert.Equal(0.3f, Host.Find("__playList").GetComponent<AudioSource>().volume);
        Go("Option", "click Option");
        string shown = Game.Run("show");
        Assert.Contains("slider Music: 0.30", shown);
        Assert.Contains("slider Sound: 0.60", shown);
        Assert.Contains("toggle Effect: off", shown);
        Assert.Contains("toggle Vibrate: off", shown);
    }

    [Fact]
    public void BannerShowsOnlyWhileOptionsIsUp()
    {
        Game.Start();
        Go("Menu", "wait 5");
        Go("Song", "click Play");
        Go("Menu", "click Back");
        // Moving between Menu and Song logs no banner call at all.
        Assert.Equal(0, Game.Count("Show banner") + Game.Count("Hide banner"));
        Go("Option", "click Option");
        Assert.Equal(1, Game.Count("Show banner"));
        Assert.Equal(0, Game.Count("Hide banner"));
        // Leaving Option hides the banner once; later Menu and Song visits add neither a show nor
        // a hide.
        Go("Menu", "click Back");
        Go("Song", "click Play");
        Go("Menu", "click Back");
        Assert.Equal(1, Game.Count("Show banner"));
        Assert.Equal(1, Game.Count("Hide banner"));
    }

    [Fact]
    public void BackButtonAndEscapeFollowBackScenesAndEscapeAtMenuQuits()
    {
        Game.Start();
        // The only song is a 6 s WAV with a burst every 0.4 s, cycling through 100, 1000 and 4000
        // Hz.
        Scenes.Songs = new[] { SongInfo.Create("Beat", "file://" + Game.Wav("Beat", 6, 0.4f, 100, 1000, 4000)) };
        Go("Menu", "wait 5");
        // The same round runs twice, first with the Back button and then with the Escape key.
        foreach (string back in new[] { "click Back", "key Escape" })
        {
            Go("Option", "click Option");
            Go("Menu", back);
            Go("Song", "click Play");
            Go("DeviceSongs", "click DeviceSongs");
            Go("Song", back);
            Go("Play", "click Beat");
            // In Play, the button round pauses and waits 1 s before clicking Back, while Escape
            // leaves Play directly.
            Go("Song", back == "click Back" ? new[] { "click Pause", "wait 1", back } : new[] { back });
            Go("Menu", back);
        }
        Go("Option", "click Option");
        // An Escape sent with 30 as Host.Key's second argument while on Option only returns to
        // Menu and does not quit.
        Host.Key("Escape", 30);
        Go("Menu");
        Assert.False(Host.Quitted);
        Game.Run("key Escape");
        Assert.True(Host.Quitted);
        Assert.Empty(Game.Errors);
    }
}
