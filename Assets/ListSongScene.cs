/*
 * Lists the device's songs in a grid. When a SelectSong event arrives, the chosen song is stored
 * for both SongScene and GameInfo, and then the scene navigates back.
 */
using UnityEngine;
using CalsaLio;
public class ListSongScene : GCObject
{

    public SongGridview songGridView;

    void Start()
    {
        RegisterEvent<GameEvents, SongInfo>(GameEvents.SelectSong, OnSelectSong);
        var songsInDevice = DeviceInfo.ListSong;
        songGridView.InitView(songsInDevice.ToArray());
    }

    private void OnSelectSong(SongInfo song)
    {
        Debug.Log("Selected Device song: " + song.Title + "On Path:" + song.Path);
        SongScene.songInfoDeviceSelected = song;
        GameInfo.song = SongScene.songInfoDeviceSelected;
        G<SceneManager>().Back(true);
    }
}
