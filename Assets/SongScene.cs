using System.Collections;
using System.Collections.Generic;
using CalsaLio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Song scene: lists its songs and the device song chosen in DeviceSongs. A chosen song is
/// loaded from its Path, analysed by RhythmController and played in Play; one that fails stays here.
/// </summary>
public class SongScene : GCObject
{
    public SongInfo[] songs;
    public SongGridview songGridView;
    public Button deviceSongsButton;

    public static SongInfo songInfoDeviceSelected;

    private bool _isLoading;

    void Start()
    {
        RegisterEvent<GameEvents, SongInfo>(GameEvents.SelectSong, OnSelectSong);
        deviceSongsButton.onClick.AddListener(() => G<SceneLoader>().LoadScene(SceneDefined.DeviceSongs));
        List<SongInfo> listed = new List<SongInfo>(songs ?? new SongInfo[0]);
        if (songInfoDeviceSelected != null)
        {
            listed.Add(songInfoDeviceSelected);
        }
        songGridView.InitView(listed.ToArray());
    }

    /// <summary>
    /// A second choice while one song is loading is ignored.
    /// </summary>
    private void OnSelectSong(SongInfo song)
    {
        if (_isLoading)
        {
            return;
        }
        _isLoading = true;
        GameInfo.song = song;
        GameInfo.ResetScore();
        StartCoroutine(LoadSong(song));
    }

    private IEnumerator LoadSong(SongInfo song)
    {
        WWW www = new WWW(song.Path);
        yield return www;

        string error = www.error;
        AudioClip clip = string.IsNullOrEmpty(error) ? www.audioClip : null;
        if (string.IsNullOrEmpty(error) && !clip)
        {
            error = "no audio clip";
        }
        if (string.IsNullOrEmpty(error) && !G<RhythmController>().SetNewSong(clip))
        {
            error = "the song can not be analysed";
        }
        if (!string.IsNullOrEmpty(error))
        {
            LogErr("Can not load song {0}: {1}", song.Path, error);
            _isLoading = false;
            yield break;
        }

        CAudio.MutePlaylist();
        G<SceneLoader>().LoadScene(SceneDefined.Play);
    }
}
