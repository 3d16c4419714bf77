/*
 * Lists phone songs from a folder named by DEVICE_MUSIC: one valid WAV and a text file named
 * Broken.wav. xUnit builds a new instance for every test, so the folder and variable are set
 * before each test, and Dispose clears the variable afterwards. The tests check choosing, playing
 * and failing songs, and an empty list when no folder is set.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SongTests : IDisposable
{
    readonly string music = Path.Combine(Game.Folder, "music");

    public SongTests()
    {
        Directory.CreateDirectory(music);
        Game.Wav("music/Clicks", 6, 0.4f, 100, 1000, 4000);
        File.WriteAllText(Path.Combine(music, "Broken.wav"), "not audio");
        Environment.SetEnvironmentVariable("DEVICE_MUSIC", music);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("DEVICE_MUSIC", null);
    }

    static string ToDeviceSongs()
    {
        Game.Start();
        return Game.Run("wait 5", "click Play", "wait 3", "click DeviceSongs", "wait 3", "show");
    }

    [Fact]
    public void DeviceSongChosenIsHeldOnSongAndPlaysAnalysed()
    {
        string listed = ToDeviceSongs();
        Assert.Contains("button Clicks", listed);
        Assert.Contains("button Broken", listed);
        // Choosing a device song goes back to Song, keeps the choice in songInfoDeviceSelected and
        // shows it as a button.
        Game.Run("click Clicks", "wait 2");
        Assert.Equal("Song", Application.loadedLevelName);
        Assert.Equal("Clicks", SongScene.songInfoDeviceSelected.Title);
        Assert.Contains("button Clicks", Game.Run("show"));

        Game.Run("click Clicks", "wait 3");
        Assert.Equal("Play", Application.loadedLevelName);
        Assert.Equal("Clicks", GameInfo.song.Title);
        Assert.True(Host.Find("__playList").GetComponent<AudioSource>().mute);
        Assert.Contains("note ", Game.Run("wait 2", "show"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void BadFileStaysOnSongWithErrorAndNoFolderListsNone()
    {
        ToDeviceSongs();
        // Both picks of the unreadable file stay on Song, with a single "Can not load song" error
        // and the playlist left unmuted.
        Game.Run("click Broken", "wait 2", "click Broken", "wait 3");
        Assert.Equal("Song", Application.loadedLevelName);
        Assert.Single(Game.Errors);
        Assert.Contains("Can not load song", Game.Errors[0]);
        Assert.False(Host.Find("__playList").GetComponent<AudioSource>().mute);

        // With the variable cleared, DeviceSongs still opens, and its grid has no children.
        Environment.SetEnvironmentVariable("DEVICE_MUSIC", null);
        ToDeviceSongs();
        Assert.Equal("DeviceSongs", Application.loadedLevelName);
        Assert.Equal(0, Host.Find("songGridView").transform.childCount);
    }
}
