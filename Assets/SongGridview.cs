using System.Collections.Generic;
using CalsaLio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list of songs: one copy of the item prefab per song, named and labelled with its title; a click
/// on one raises SelectSong with its SongInfo.
/// </summary>
public class SongGridview : GCObject
{
    public GameObject itemPrefab;
    public Transform content;

    private readonly List<GameObject> _items = new List<GameObject>();

    public void InitView(SongInfo[] songs)
    {
        foreach (GameObject old in _items)
        {
            if (old)
            {
                Destroy(old);
            }
        }
        _items.Clear();

        Transform parent = content ? content : transform;
        foreach (SongInfo song in songs)
        {
            SongInfo selected = song;
            GameObject item = Instantiate(itemPrefab, parent);
            item.name = song.Title;
            Text label = item.GetComponentInChildren<Text>();
            if (label)
            {
                label.text = song.Title;
            }
            item.SetActive(true);
            item.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                RaiseEvent<GameEvents, SongInfo>(GameEvents.SelectSong, selected);
            });
            _items.Add(item);
        }
    }
}
