// Stand-in for the RhythmTool asset: analyses a song into three bands (onsets, smoothed magnitude) and
// follows its playback through the AudioSource of the script that drives it.
using System;
using FftSharp;
using UnityEngine;

/// <summary>
/// One analysed frame (1024 samples) of a band.
/// </summary>
[Serializable]
public struct Frame
{
    /// <summary>How far the rise in magnitude at this frame exceeds the local threshold; 0 when no onset.</summary>
    public float onset;
    /// <summary>The band's magnitude averaged over the frames around this one.</summary>
    public float magnitudeSmooth;
}

/// <summary>
/// Held in a field of a MonoBehaviour and driven by it: Init, NewSong, Play, then Update every frame.
/// NewSong analyses the whole clip at once, so results are ready (IsDone) when it returns.
/// </summary>
[Serializable]
public class RhythmTool
{
    private const int FrameSize = 1024;
    private const int Smoothing = 2;
    private const int ThresholdWindow = 10;
    private const float ThresholdFactor = 1.5f;
    private static readonly string[] bandNames = { "Low", "Mid", "High" };
    private static readonly float[] bandEdges = { 20f, 250f, 2000f, 8000f };
    private static readonly Color[] bandColors = { Color.red, new Color(0, 1, 0, 1), new Color(0, 0, 1, 1) };

    private AudioSource source;
    private AudioClip clip;
    private Frame[][] results;

    public int CurrentFrame { get; private set; }
    public int TotalFrames { get; private set; }
    /// <summary>Fraction (0..1) of the current frame already played.</summary>
    public float Interpolation { get; private set; }
    public bool IsDone { get; private set; }

    /// <summary>
    /// Plays through the script's AudioSource, added when it has none. Nothing is pre-calculated here.
    /// </summary>
    public void Init(MonoBehaviour script, bool preCalculate)
    {
        source = script.GetComponent<AudioSource>();
        if (!source)
            source = script.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>Decodes the file and analyses it; a file that does not load logs an error and gives false.</summary>
    public bool NewSong(string path)
    {
        string error;
        AudioClip loaded = AudioDecoder.Load(path, out error);
        if (loaded == null)
        {
            Debug.LogError("RhythmTool: " + error);
            return false;
        }
        return NewSong(loaded);
    }

    /// <summary>Analyses the clip and sets it on the AudioSource.</summary>
    public bool NewSong(AudioClip audioClip)
    {
        if (audioClip == null)
        {
            Debug.LogError("RhythmTool: no AudioClip given");
            return false;
        }
        IsDone = false;
        clip = audioClip;
        if (source)
            source.clip = clip;
        Analyse();
        CurrentFrame = 0;
        Interpolation = 0;
        IsDone = true;
        return true;
    }

    public void Play()
    {
        if (!source || clip == null)
        {
            Debug.LogError("RhythmTool: Init and NewSong must be called before Play");
            return;
        }
        source.clip = clip;
        source.Play();
    }

    public void Stop()
    {
        if (source)
            source.Stop();
        CurrentFrame = 0;
        Interpolation = 0;
    }

    /// <summary>Follows playback: the frame under the play position, clamped to the last frame.</summary>
    public void Update()
    {
        if (!source || results == null)
            return;
        float position = source.timeSamples / (float)FrameSize;
        CurrentFrame = Math.Min((int)position, TotalFrames - 1);
        Interpolation = Mathf.Clamp01(position - CurrentFrame);
    }

    /// <summary>Each band's smoothed magnitude over the next 20 frames, with a bar at each onset.</summary>
    public void DrawDebugLines()
    {
        if (results == null)
            return;
        for (int b = 0; b < results.Length; b++)
        {
            for (int i = 0; i < 20; i++)
            {
                int f = Math.Min(CurrentFrame + i, TotalFrames - 1), g = Math.Min(f + 1, TotalFrames - 1);
                float x = i - Interpolation, y = b * 5;
                Debug.DrawLine(new Vector3(x, y + results[b][f].magnitudeSmooth, 0), new Vector3(x + 1, y + results[b][g].magnitudeSmooth, 0), bandColors[b]);
                if (results[b][f].onset > 0)
                    Debug.DrawLine(new Vector3(x, y, 0), new Vector3(x, y + results[b][f].onset, 0), Color.white);
            }
        }
    }

    /// <summary>The frames of band "Low", "Mid" or "High"; null (with an error) for another name.</summary>
    public Frame[] GetResults(string name)
    {
        int band = Array.IndexOf(bandNames, name);
        if (band < 0 || results == null)
        {
            Debug.LogError("RhythmTool: no results for " + name);
            return null;
        }
        return results[band];
    }

    /// <summary>
    /// Mono mix, Hann-windowed FFT per frame (a full-scale sine sums to about 1 in its band), then per
    /// band: moving average, flux (rise over the last frame) and onsets (flux peaks above a local threshold).
    /// </summary>
    private void Analyse()
    {
        int channels = Math.Max(1, clip.channels), samples = clip.samples;
        float[] data = new float[samples * channels];
        if (data.Length > 0)
            clip.GetData(data, 0);
        TotalFrames = Math.Max(1, (samples + FrameSize - 1) / FrameSize);
        float[][] magnitude = new float[3][];
        for (int b = 0; b < 3; b++)
            magnitude[b] = new float[TotalFrames];

        double[] window = new FftSharp.Windows.Hanning().Create(FrameSize);
        double[] buffer = new double[FrameSize];
        double binHz = clip.frequency / (double)FrameSize;
        for (int f = 0; f < TotalFrames; f++)
        {
            for (int i = 0; i < FrameSize; i++)
            {
                int s = f * FrameSize + i;
                double sum = 0;
                if (s < samples)
                    for (int c = 0; c < channels; c++)
                        sum += data[s * channels + c];
                buffer[i] = sum / channels * window[i];
            }
            double[] spectrum = FFT.Magnitude(FFT.Forward(buffer));
            for (int k = 1; k < spectrum.Length; k++)
            {
                double hz = k * binHz;
                for (int b = 0; b < 3; b++)
                    if (hz >= bandEdges[b] && hz < bandEdges[b + 1])
                        magnitude[b][f] += (float)spectrum[k];
            }
        }

        results = new Frame[3][];
        for (int b = 0; b < 3; b++)
            results[b] = Bands(magnitude[b]);
    }

    private Frame[] Bands(float[] magnitude)
    {
        int n = magnitude.Length;
        Frame[] frames = new Frame[n];
        float[] flux = new float[n];
        for (int i = 0; i < n; i++)
        {
            flux[i] = Math.Max(0f, magnitude[i] - (i > 0 ? magnitude[i - 1] : 0f));
            frames[i].magnitudeSmooth = Mean(magnitude, i - Smoothing, i + Smoothing);
        }
        for (int i = 0; i < n; i++)
        {
            float threshold = Mean(flux, i - ThresholdWindow, i + ThresholdWindow) * ThresholdFactor;
            bool peak = (i == 0 || flux[i] >= flux[i - 1]) && (i == n - 1 || flux[i] > flux[i + 1]);
            if (peak && flux[i] > threshold)
                frames[i].onset = flux[i] - threshold;
        }
        return frames;
    }

    private static float Mean(float[] values, int from, int to)
    {
        from = Math.Max(0, from);
        to = Math.Min(values.Length - 1, to);
        float sum = 0;
        for (int i = from; i <= to; i++)
            sum += values[i];
        return sum / (to - from + 1);
    }
}
