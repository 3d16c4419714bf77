using UnityEngine;

public class BasicController : MonoBehaviour
{
    public RhythmTool rhythmTool;

    void Start()
    {
        // Loads from a fixed desktop path, so this only works where that file exists.
        rhythmTool.Init(this, false);
        //Set the path to an audio file on the user's machine
        string path = "C:\\Users\\Player\\Desktop\\That Big - Yves V_ Blasterjaxx [MP3 320kbps].mp3";
        //Provide an AudioClip for you to analyze
        rhythmTool.NewSong(path);
        //Play AudioClip and start analyzing
        rhythmTool.Play();
    }

    void Update()
    {
        rhythmTool.Update();
    }
}
