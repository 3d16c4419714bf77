/*
 * Plays a generated click track in the Play scene and checks notes, scoring, dialogs and ads.
 * ToPlay starts a fresh run with a 10 s WAV, with bursts every 0.25 s cycling through three
 * frequencies, and clicks through to Play. InZone steps frames until a lane has a node at its hit
 * line, so taps can be timed. Ys takes the Y of every FrameNode, so tests can compare note
 * positions before and after steps or a pause.
 */
using System.Linq;
using CalsaLio;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Looked up on each use, so it follows the controller of the current run.
    /// </summary>
    static RhythmController Rhythm { get { return GCManager.Get<RhythmController>(); } }

    /// <summary>
    /// From the start to Play with a 10 s click track (the first ~7.5 s give only the start delay's notes).
    /// </summary>
    static PlayScene ToPlay()
    {
        Game.Start();
        Scenes.Songs = new[] { SongInfo.Create("Clicks", "file://" + Game.Wav("Clicks", 10, 0.25f, 100, 1000, 4000)) };
        Game.Run("wait 5", "click Play", "wait 2", "click Clicks", "wait 4");
        Assert.Equal("Play", Application.loadedLevelName);
        return Host.Find("PlayScene").GetComponent<PlayScene>();
    }

    /// <summary>
    /// Steps until the lane has a node in the hit zone.
    /// </summary>
    static FrameNode InZone(FreqBand band)
    {
        // Capped at 900 frames, so a lane that never fills fails at the assertion instead of
        // looping forever.
        for (int i = 0; i < 900 && !Rhythm.GetHitLine(band); i++)
        {
            Host.Step();
        }
        Assert.NotNull(Rhythm.GetHitLine(band));
        return Rhythm.GetHitLine(band);
    }

    static float[] Ys()
    {
        // The Unity object's bool conversion drops objects that have no FrameNode.
        return Host.Objects.Select(o => o.GetComponent<FrameNode>()).Where(n => n).Select(n => n.Y).ToArray();
    }

    [Fact]
    public void AutoLanesPlayToAFilledEndDialogThenReplay()
    {
        var scene = ToPlay();
        string shown = Game.Run("click AutoLower", "click AutoMid", "click AutoHigh", "wait 3", "show");
        Assert.Contains("note Lower", shown);
        Assert.Contains("note Mid", shown);
        Assert.Contains("note High", shown);
        var before = Ys();
        Host.Step(10);
        // Zip pairs the lists by index, so this assumes the nodes keep their order across the 10
        // steps.
        Assert.True(Ys().Zip(before, (a, b) => a < b).All(x => x), "notes move down");
        Assert.InRange(scene.playPercent.value, 0.4f, 0.8f);

        // Seven more seconds run the 10 s track to its end.
        Game.Run("wait 7");
        var ui = scene.endGameDialogUI;
        int hits = Game.Count("Raise event 'AutoHit'");
        Assert.Equal(1, Game.Count("End Play"));
        Assert.True(scene.endGameDialog.gameObject.activeSelf);
        Assert.InRange(hits, 3, 5);
        // Count matches substrings, so lane-specific effect lines such as "MidEffect: play" count
        // here too: one effect per auto hit.
        Assert.Equal(hits, Game.Count("Effect: play"));
        Assert.Equal(hits, GameInfo.numHitSuccess);
        // Entering the zone's outer half, each auto hit scores Normal; five hits keep combo 1.
        Assert.Equal(GameInfo.NormalScore * hits, GameInfo.score);
        Assert.Equal(1f, scene.playPercent.value);
        Assert.Equal("Clicks", ui.songTitle.text);
        Assert.Equal("Score: " + GameInfo.score, ui.score.text);
        Assert.Equal("Completed:\t100%", ui.completed.text);
        Assert.Equal("Success:\t\t" + hits, ui.success.text);
        Assert.Equal("Miss:\t\t\t0", ui.miss.text);
        Assert.Equal("Hit rate:\t\t100%", ui.hitRate.text);
        Assert.Equal("Perfect:\t\t\t " + GameInfo.numPerfect, ui.perfect.text);
        Assert.Equal("Greate:\t\t\t " + GameInfo.numGreat, ui.greate.text);
        Assert.Equal("Good:\t\t\t " + GameInfo.numGood, ui.good.text);
        Assert.Equal("Bad:\t\t\t 0", ui.bad.text);
        Assert.Equal("x1", scene.comboText.text);
        // Host.Click returns false: Pause can't be clicked while the end dialog is up.
        Assert.False(Host.Click("Pause"));

        Game.Run("click Replay", "wait 1");
        Assert.False(scene.endGameDialog.gameObject.activeSelf);
        Assert.Equal(0, GameInfo.score + GameInfo.numHitSuccess);
        Assert.True(Rhythm.enabled);
        // One second after Replay, the play percent has restarted and sits between 1% and 10%.
        Assert.InRange(Rhythm.PlayPercent, 0.01f, 0.1f);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TapsHitTheNodeInTheZoneOrMissWithTheSettingsEffects()
    {
        var scene = ToPlay();
        var node = InZone(FreqBand.Mid);
        // The node has just entered the zone's outer half (Y above half of maxHitZone), where a
        // tap scores NormalScore.
        Assert.True(node.Y > Rhythm.config.maxHitZone / 2);
        Game.Run("down Mid", "up Mid");
        Assert.Equal(GameInfo.NormalScore, scene.midTapButton.Score);
        Assert.False(node.gameObject.activeSelf);
        Assert.Null(Rhythm.GetHitLine(FreqBand.Mid));
        Assert.Equal(1, Game.Count("MidEffect: play"));
        // With nothing left in the zone, the second tap scores 0 and vibrates once.
        Game.Run("down Mid", "up Mid");
        Assert.Equal(0, scene.midTapButton.Score);
        Assert.Equal(1, Game.Count("Handheld: vibrate"));
        Assert.Equal(new[] { 1, 1, GameInfo.NormalScore }, new[] { GameInfo.numHitSuccess, GameInfo.numHitMiss, GameInfo.score });

        GameSetting.EffectEnabled.Value = false;
        GameSetting.ViberateEnabled.Value = false;
        node = InZone(FreqBand.Lower);
        // Stepping until the node passes into the inner half is what turns the tap into a
        // PerfectScore hit.
        while (node.Y > Rhythm.config.maxHitZone / 2)
        {
            Host.Step();
        }
        Game.Run("down Lower", "up Lower");
        Assert.Equal(GameInfo.PerfectScore, scene.lowerTapButton.Score);
        Assert.False(node.gameObject.activeSelf);
        Game.Run("down Mid", "up Mid");
        Assert.Equal(0, scene.midTapButton.Score);
        // The single match is the earlier "MidEffect: play", so with effects off, the Lower hit
        // played none.
        Assert.Equal(1, Game.Count("Effect: play"));
        // The miss with vibration off adds no vibrate line.
        Assert.Equal(1, Game.Count("Handheld: vibrate"));
        Assert.Equal(new[] { 2, 2 }, new[] { GameInfo.numHitSuccess, GameInfo.numHitMiss });
    }

    [Fact]
    public void PauseFreezesResumesShowsTheInterstitialOnTheThirdAndNewGameLeaves()
    {
        var scene = ToPlay();
        var audio = Rhythm.GetComponent<AudioSource>();
        var playlist = Host.Find("__playList").GetComponent<AudioSource>();
        int ads = Game.Count("GCAdmob:Show Ins");
        // After the pause, node positions and the audio sample position are captured to check that
        // both stay frozen.
        Game.Run("wait 3", "click Pause", "wait 1");
        var ys = Ys();
        int played = audio.timeSamples;
        Assert.NotEmpty(ys);
        Assert.True(scene.pauseDialog.gameObject.activeSelf);
        Assert.Equal("Clicks", scene.pauseGameDialogUI.songTitle.text);
        // Completion rounds up: for example, 100000 of the 220500 samples in 10 s at 22050 Hz
        // gives 45.35, shown as 46%.
        Assert.Equal("Completed:\t" + Mathf.CeilToInt(100f * played / audio.clip.samples) + "%", scene.pauseGameDialogUI.completed.text);
        Game.Run("wait 2");
        Assert.Equal(ys, Ys());
        Assert.Equal(played, audio.timeSamples);
        Assert.False(audio.isPlaying);
        // A first pause shows no interstitial.
        Assert.Equal(ads, Game.Count("GCAdmob:Show Ins"));

        Game.Run("click Pause", "wait 2");
        Assert.False(scene.pauseDialog.gameObject.activeSelf);
        Assert.True(audio.isPlaying);
        Assert.True(audio.timeSamples > played);
        Assert.NotEqual(ys, Ys());
        // The second pause and resume also show no ad; the third pause, below, shows exactly one.
        Game.Run("click Pause", "wait 1", "click Pause", "wait 2");
        Assert.Equal(ads, Game.Count("GCAdmob:Show Ins"));
        Game.Run("click Pause", "wait 1");
        Assert.Equal(ads + 1, Game.Count("GCAdmob:Show Ins"));
        // Pausing again after Replay still stops the song's audio.
        Game.Run("click Replay", "wait 2", "click Pause", "wait 1");
        Assert.True(scene.pauseDialog.gameObject.activeSelf);
        Assert.False(audio.isPlaying);

        // The menu playlist stays muted during Play; NewGame goes back to Song and unmutes it.
        Assert.True(playlist.mute);
        Game.Run("click NewGame", "wait 2");
        Assert.Equal("Song", Application.loadedLevelName);
        Assert.False(playlist.mute);
        Assert.False(audio.isPlaying);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void CombosRatingsBadMissesForgottenNodesTimeoutAndHitRate()
    {
        var scene = ToPlay();
        InZone(FreqBand.Mid);
        // Mid hits the node in the zone for NormalScore; Lower has no node and scores 0.
        Game.Run("down Mid", "up Mid", "down Lower", "up Lower");
        TapButton hit = scene.midTapButton, miss = scene.lowerTapButton;
        Assert.Equal(new[] { GameInfo.NormalScore, 0 }, new[] { hit.Score, miss.Score });
        // Stopping the rhythm and resetting the score leaves only the score logic, fed below by
        // events raised directly.
        Rhythm.Stop();
        GameInfo.ResetScore();
        // The raised taps reuse each button's last Score, so hit still gives NormalScore and miss
        // gives 0.
        System.Action<TapButton> tap = b => GEManager<GameEvents, TapButton>.RaiseEvent(GameEvents.TapNode, b);
        System.Action forget = () => GEManager<GameEvents, FrameNode>.RaiseEvent(GameEvents.NodeTimeOut, null);

        // Hits 1-5 give combo 1, 6-7 give 2, ... 22 gives 10; Good at combo 3-6, Great 7-9, Perfect 10.
        var combos = Enumerable.Range(0, 22).Select(i => { tap(hit); return GameInfo.combo; }).ToArray();
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10 }, combos);
        // Tallying the combos: eight hits at 3-6, six at 7-9, one at 10.
        Assert.Equal(new[] { 1, 6, 8, 0 }, new[] { GameInfo.numPerfect, GameInfo.numGreat, GameInfo.numGood, GameInfo.numBad });
        // The combos sum to 5 + 2×(2+…+9) + 10 = 103, so the score is 103 × NormalScore.
        Assert.Equal(GameInfo.NormalScore * combos.Sum(), GameInfo.score);
        tap(hit);
        Assert.Equal(2, GameInfo.numPerfect);

        // Two timed-out nodes keep the combo at 10; the third resets it to 1.
        forget();
        forget();
        Assert.Equal(10, GameInfo.combo);
        forget();
        Assert.Equal(1, GameInfo.combo);

        for (int i = 0; i < 6; i++) tap(hit);
        Assert.Equal(2, GameInfo.combo);
        forget();
        // A timeout leaves the combo for 2 s; by 3 s it has dropped to 1 and logged "Combo
        // Timeout" once.
        Host.Wait(2);
        Assert.Equal(2, GameInfo.combo);
        Host.Wait(1);
        Assert.Equal(1, GameInfo.combo);
        Assert.Equal(1, Game.Count("Combo Timeout"));

        // The first miss in a row doesn't count as Bad, but each further one does: three misses
        // give 2, and two more after a hit give one more.
        tap(miss);
        Assert.Equal(0, GameInfo.numBad);
        tap(miss);
        tap(miss);
        Assert.Equal(2, GameInfo.numBad);
        tap(hit);
        tap(miss);
        tap(miss);
        // The successes are 22 + 1 + 6 + 1 = 30 since the reset, plus 5 misses.
        Assert.Equal(new[] { 30, 5, 3 }, new[] { GameInfo.numHitSuccess, GameInfo.numHitMiss, GameInfo.numBad });

        // 30 of 35 is 85.7: floored to 85.
        scene.endGameDialogUI.Update(50);
        Assert.Equal("Hit rate:\t\t85%", scene.endGameDialogUI.hitRate.text);
        // With no taps at all, the rate reads 0%.
        GameInfo.ResetScore();
        scene.endGameDialogUI.Update(50);
        Assert.Equal("Hit rate:\t\t0%", scene.endGameDialogUI.hitRate.text);
    }
}
