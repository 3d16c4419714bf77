using UnityEngine;

public class ExampleController : MonoBehaviour
{
    public AudioClip audioClip;

    public RhythmTool rhythmTool;

    Frame[] low;

    void Start()
    {
        //Initialize RhythmTool for this controller. Boolean value is if you want to save and reuse prefs.
        rhythmTool.Init(this, false);

        //Provide an AudioClip for you to analyze
        rhythmTool.NewSong(audioClip);
        //Play AudioClip and start analyzing
        rhythmTool.Play();

        // Results are fetched right after NewSong, before playback starts.
        low = rhythmTool.GetResults("Low");
    }

    void Update()
    {
        rhythmTool.Update();
        rhythmTool.DrawDebugLines();

        //Visualize the buffer result
        for (int i = 0; i < 100; i++)
        {
            // The index is clamped to the last frame, so near the end that frame is drawn
            // repeatedly.
            int index = Mathf.Min(i + rhythmTool.CurrentFrame, rhythmTool.TotalFrames - 1);
            float value = low[index].onset;
            if (value > 0)
            {
                // Shifted by interpolation so the bars scroll smoothly between frames.
                float x = i - rhythmTool.Interpolation;
                Vector3 src = new Vector3(x, -20, 0);
                Vector3 des = new Vector3(x, value - 20, 0);
                Debug.DrawLine(src, des, Color.red);
            }
        }
        // Fixed marker at x = -1, 10 units tall, to compare bar heights against.
        Debug.DrawLine(new Vector3(-1, -20, 0), new Vector3(-1, -10, 0), Color.red);
    }
}
