/*
 * Reads the device's song list as JSON from a Java class through AndroidJavaClass and turns it
 * into SongInfo entries. ListSong queries again on every read, and input that is not a JSON array
 * gives an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeviceInfo
{
    public static List<SongInfo> ListSong
    {
        get
        {
            List<SongInfo> lstSongInfo = new List<SongInfo>();
            Debug.Log("Load from device");
            JSONObject jsonData = new JSONObject(DeviceInfo.SongsJsonFromDevice);
            Debug.Log(jsonData.ToString());
            if (jsonData.IsArray)
            {
                List<JSONObject> lstJsonData = jsonData.list;
                for (int i = 0; i < lstJsonData.Count; i++)
                {
                    lstSongInfo.Add(SongInfo.Create(lstJsonData[i]["songTitle"].str, "file:/" + lstJsonData[i]["songPath"].str));
                }
            }
            return lstSongInfo;
        }
    }

    public static string SongsJsonFromDevice
    {
        get
        {
            // The using block disposes the Java class reference after the call.
            using (AndroidJavaClass clsDeviceInfo = new AndroidJavaClass("com.evretix.DeviceInfo"))
            {
                return clsDeviceInfo.CallStatic<string>("GetSongs");
            }
        }
    }

}
[System.Serializable]
public class SongInfo
{
    public string Title;
    public string Path;

    public static SongInfo Create(string title, string path)
    {
        return new SongInfo { Title = title, Path = path };
    }
}
