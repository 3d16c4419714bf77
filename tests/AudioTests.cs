/*
 * Checks the audio component's playlist and sound playing through the host's captured log lines
 * and the audio sources' clip, volume and mute fields. Fresh resets the host and the component
 * registry before it adds a logger and the component, so log counts start from zero in each fact.
 * Played lists song names in the order they were logged.
 */
using System.Collections.Generic;
using System.Linq;
using CalsaLio;
using UnityEngine;
using Xunit;

public class AudioTests
{
    /// <summary>
    /// Cuts the 16-character prefix, so "Log: Play Song: B" gives "B".
    /// </summary>
    static List<string> Played => Host.Logs.Where(l => l.StartsWith("Log: Play Song: ")).Select(l => l.Substring(16)).ToList();

    /// <summary>
    /// Each clip holds 4410 samples at 44100 Hz, a tenth of a second, so a one-second wait covers
    /// the whole playlist.
    /// </summary>
    static GCAudio Fresh(float volume, params string[] songs)
    {
        Host.Reset(); GCManager.ClearUp();
        new GameObject("L").AddComponent<GCLogger>();
        var audio = new GameObject("A").AddComponent<GCAudio>();
        foreach (var s in songs)
            audio.playlist.Add(new GAudioItem { name = s, volume = volume, clip = AudioClip.Create(s, 4410, 1, 44100, false) });
        return audio;
    }

    [Fact]
    public void PlaylistInOrderEndsOrLoopsShufflesAndPlaysByNameOrIndex()
    {
        var audio = Fresh(0, "A", "B", "C");
        Host.Wait(1);
        Assert.Equal(new[] { "A", "B", "C" }, Played);
        Assert.Equal((false, 1), (audio.enabled, Game.Count("No loop")));
        audio.isLoop = true;
        audio.PlayPlaylist();
        Host.Wait(1);
        Assert.Equal("A,B,C,A,B,C,A", string.Join(",", Played.Skip(3).Take(7)));
        audio.isLoop = false;
        audio.isShuffle = true;
        Host.Logs.Clear();
        Host.Wait(1);
        Assert.True(Played.Count > 3 && audio.enabled);
        Assert.Equal(Played.Count, Game.Count("Shuffle..."));
        Host.Logs.Clear();
        // "Z" and the indices 3 and -1 log no play. The second NextSong starts from the last song
        // with looping off, so it plays nothing and gives the one "No loop" line. That leaves five
        // names.
        audio.PlaySong("C");
        audio.PlaySong("Z");
        audio.PlaySong(1);
        audio.PlaySong(3);
        audio.PlaySong(-1);
        audio.isShuffle = false;
        audio.NextSong();
        audio.NextSong();
        audio.PlaySong("A");
        audio.NextSong();
        Assert.Equal(new[] { "C", "B", "C", "A", "B" }, Played);
        Assert.Equal((false, 1), (audio.enabled, Game.Count("No loop")));
        audio.playlist.Clear();
        audio.isShuffle = true;
        audio.PlayPlaylist();
        Host.Step(2);
        Assert.False(audio.enabled);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SoundsByNameOrIndexWarnOnUnknownMuteAndVolumes()
    {
        var audio = Fresh(-0.2f, "A");
        audio.enabled = false;
        audio.sounds.Add(new GAudioItem { name = "hit", volume = 0.5f, clip = AudioClip.Create("hit", 441, 1, 44100, false) });
        audio.sounds.Add(new GAudioItem { name = "miss", volume = -0.3f, clip = AudioClip.Create("miss", 441, 1, 44100, false) });
        // The asserts trace volume as category volume plus item volume, capped at 1: hit gives
        // 0.8+0.5, capped to 1, and miss gives 0.8-0.3=0.5. After SetSoundVolume(0.4), miss gives
        // 0.1.
        var sound = audio.SoundSource;
        audio.PlaySound("hit");
        Assert.Equal(("hit", 1f, true), (sound.clip.name, sound.volume, sound.isPlaying));
        audio.PlaySound(1);
        Assert.Equal(0.5f, sound.volume, 4);
        audio.PlaySound("nope");
        audio.PlaySound(2);
        Assert.Equal("miss", sound.clip.name);
        Assert.Equal(1, Game.Count("Warning: Not found audio: nope"));
        audio.SetSoundVolume(0.4f);
        Assert.Equal(0.4f, sound.volume);
        audio.PlaySound("miss");
        Assert.Equal(0.1f, sound.volume, 4);

        // The song source starts at 0.5, so 0.5-0.2=0.3. SetPlaylistVolume sets 0.9 outright, and
        // the next song applies its item volume again, giving 0.7.
        audio.PlaySong(0);
        var song = Host.Find("__playList").GetComponent<AudioSource>();
        Assert.Equal(0.3f, song.volume, 4);
        audio.SetPlaylistVolume(0.9f);
        Assert.Equal(0.9f, song.volume);
        audio.PlaySong(0);
        Assert.Equal(0.7f, song.volume, 4);
        audio.MuteAll();
        Assert.True(sound.mute && song.mute);
        audio.MutePlaylist(false);
        Assert.Equal((true, false), (sound.mute, song.mute));
    }
}
