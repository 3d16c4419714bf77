/*
 * Spawns and moves note objects for three frequency bands from a RhythmTool analysis of an
 * AudioClip. Start builds per-band prefab pools and lane positions, SetNewSong analyses a clip and
 * caches its Low, Mid and High results, and Play resets state and starts playback. The component
 * stays disabled until Play, and enabling or disabling it is how Update is started, paused and
 * stopped. After delayStart seconds, each Update spawns nodes for frames up to 100 ahead, places
 * every node by its frame distance, raises AutoHit, NodeTimeOut and EndPlayGame, and recycles
 * nodes that fall below minYToRecycle.
 */
using CalsaLio;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tuning values for RhythmController: per-band prefabs, lane ends, onset thresholds, and hit-zone
/// and recycle limits compared against each node's Y.
/// </summary>
[System.Serializable]
public class RhythmConfig
{
    public bool isAutoLower = false;
    public bool isAutoMid = false;
    public bool isAutoHigh = false;

    public FrameNode lowerNode;
    public FrameNode midNode;
    public FrameNode highNode;
    public Transform lowerStartPosition;
    public Transform lowerEndPosition;
    public Transform midStartPosition;
    public Transform midEndPosition;
    public Transform highStartPosition;
    public Transform highEndPosition;
    /// <summary>
    /// Scales frame distance into the value passed to FrameNode.UpdatePosition.
    /// </summary>
    public float smoothPosition = 0.06f;

    public float minLowerOnset = 0.3f;
    public float minMidOnset = 0.3f;
    public float minHighOnset = 0.1f;
    /// <summary>
    /// Seconds of game time a band waits after spawning a node before it may spawn another.
    /// </summary>
    public float delayTimeCreateNode = 0.5f;
    public float delayStart = 3;
    public float minHitZone = -0.5f;
    public float maxHitZone = 0.5f;
    public float minYToRecycle = -3;
    public float recycleDelayTime = 1f;
}

[RequireComponent(typeof(AudioSource))]
public class RhythmController : GCService
{
    public RhythmTool rhythmTool;


    private bool initialized = false;
    private int _lastFrameIndex = -1;
    private List<FrameNode> _listNodes;
    private Frame[] low;
    private Frame[] mid;
    private Frame[] high;
    public RhythmConfig config = new RhythmConfig();
    private float _startTime = 0;
    private AudioSource _audioSrc;
    private Vector3[] _posBegins;
    private Vector3[] _posEnds;
    private Transform _transform;
    private FrameNode[] _frameNodes;
    private List<FrameNode> _timeOutNodes = new List<FrameNode>();

    // Use this for initialization
    void Start()
    {
        // Keeps the player running while the app is in the background.
        Application.runInBackground = true;
        _transform = this.transform;
        rhythmTool.Init(this, false);
        _audioSrc = GetComponent<AudioSource>();

        // Disabled so that Update does not run until Play enables it.
        enabled = false;

        // These three arrays are indexed by (int)FreqBand, so Lower, Mid and High must map to 0, 1
        // and 2 in that order.
        _frameNodes = new FrameNode[3];
        _frameNodes[0] = config.lowerNode;
        _frameNodes[1] = config.midNode;
        _frameNodes[2] = config.highNode;

        _posBegins = new Vector3[3];
        _posBegins[0] = config.lowerStartPosition.position;
        _posBegins[1] = config.midStartPosition.position;
        _posBegins[2] = config.highStartPosition.position;

        _posEnds = new Vector3[3];
        _posEnds[0] = config.lowerEndPosition.position;
        _posEnds[1] = config.midEndPosition.position;
        _posEnds[2] = config.highEndPosition.position;

        foreach (FrameNode nodePrefab in _frameNodes)
        {
            ObjectPoolExt.CreatePool(nodePrefab, 20);
        }
    }

    public void Play()
    {
        // Only logs when no song was set. Update then disables the component on its first call,
        // because initialized is false.
        if (!initialized)
        {
            LogErr("You Need to Set Song First");
        }

        ClearLines();
        enabled = true;
        IsPaused = false;

        _listNodes = new List<FrameNode>();
        _lastFrameIndex = -1;
        _startTime = 0;
        rhythmTool.Play();

    }

    public bool SetNewSong(AudioClip clip)
    {
        // Stops current playback first. On failure it returns false and leaves the old band
        // results cached, and the false initialized flag keeps Update from running.
        rhythmTool.Stop();
        initialized = rhythmTool.NewSong(clip);

        if (!initialized)
        {
            
            return false;
        }

        low = rhythmTool.GetResults("Low");
        mid = rhythmTool.GetResults("Mid");
        high = rhythmTool.GetResults("High");

        return true;
    }

    void Update()
    {
        if (!initialized)
        {
            enabled = false;
            return;
        }

        rhythmTool.Update();

        // _startTime only grows until it reaches delayStart. With 3 seconds at 60 frames per
        // second, about 180 frames pass before any node spawns.
        if (_startTime >= config.delayStart)
        {
            UpdateLines();
        }
        else
        {
            _startTime += Time.deltaTime;
        }

        // Disabling right after the event stops Update, so EndPlayGame is raised once per Play.
        if (rhythmTool.CurrentFrame == rhythmTool.TotalFrames - 1)
        {

            RaiseEvent<GameEvents, object>(GameEvents.EndPlayGame, this);
            enabled = false;
        }
    }

    /// <summary>
    /// For each band, the Time.time before which no new node may spawn. The initial -1 lets the
    /// first onset through.
    /// </summary>
    float[] _timeCreateNode = new float[3] { -1, -1, -1 };

    void UpdateLines()
    {
        // Spawns for frames up to 100 ahead of playback, continuing after the last scanned frame.
        // Time.time does not change within this loop, so each band spawns at most one node per
        // call. With delayTimeCreateNode 0.5, a low node spawned at time 10 blocks further low
        // nodes until after 10.5.
        for (int i = _lastFrameIndex + 1; i < rhythmTool.CurrentFrame +100; i++)
        {
            if (i > rhythmTool.TotalFrames - 1) break;

            if (low[i].onset > config.minLowerOnset && _timeCreateNode[0] < Time.time)
            {
                _timeCreateNode[0] = Time.time + config.delayTimeCreateNode;
                _listNodes.Add(CreateNode(i, FreqBand.Lower));
            }

            if (mid[i].onset > config.minMidOnset && _timeCreateNode[1] < Time.time)
            {
                _timeCreateNode[1] = Time.time + config.delayTimeCreateNode;
                _listNodes.Add(CreateNode(i, FreqBand.Mid));
            }

            if (high[i].onset > config.minHighOnset && _timeCreateNode[2] < Time.time)
            {
                _timeCreateNode[2] = Time.time + config.delayTimeCreateNode;
                _listNodes.Add(CreateNode(i, FreqBand.High));
            }

            _lastFrameIndex = i;
        }

        List<FrameNode> nodesToRecycle = new List<FrameNode>();

        foreach (FrameNode line in _listNodes)
        {
            if (!line)
            {
                Log("Node empty");
                continue;
            }
            // Distance is counted in frames, including the part of the current frame already
            // played. Index 120, frame 100, Interpolation 0.5 and smoothPosition 0.06 give 19.5 ×
            // 0.06 = 1.17, and the value turns negative once the frame has played.
            line.UpdatePosition((line.Index - rhythmTool.CurrentFrame - rhythmTool.Interpolation) * config.smoothPosition);

            // && binds tighter than ||, so each line is one band's complete test.
            if (IsHitZone(line.Y) && line.Freqency == FreqBand.Lower && config.isAutoLower || 
                IsHitZone(line.Y) && line.Freqency == FreqBand.Mid && config.isAutoMid ||
                IsHitZone(line.Y) && line.Freqency == FreqBand.High && config.isAutoHigh)
            {
                RaiseEvent(GameEvents.AutoHit, line);
            }

            // _timeOutNodes makes NodeTimeOut fire once per node.
            if (!_timeOutNodes.Contains(line) && line.Y < config.minHitZone)
            {
                _timeOutNodes.Add(line);
                RaiseEvent<GameEvents, FrameNode>(GameEvents.NodeTimeOut, line);
            }

            if (line.Y < config.minYToRecycle)
            {
                nodesToRecycle.Add(line);
            }


        }

        // Recycling happens after the loop rather than inside the foreach over _listNodes.
        foreach (var node in nodesToRecycle)
        {
            _timeOutNodes.Remove(node);
            node.RecycleInSecond(0);
        }

        // Walks backward so RemoveAt does not skip the next node.
        for (int i = _listNodes.Count - 1; i >= 0; i--)
        {
            //remove line if deactive 
            if (!_listNodes[i].isActiveAndEnabled)
            {
                _listNodes.RemoveAt(i);
            }
        }
    }

    private void ClearLines()
    {
        // There is nothing to clear before the first Play. Nodes are copied first, because
        // removing from _listNodes while enumerating it would throw.
        if (_listNodes == null) return;

        List<FrameNode> clone = new List<FrameNode>();

        //Clean up remain notes
        foreach (FrameNode node in _listNodes)
        {
            clone.Add(node);
        }

        foreach (FrameNode node in clone)
        {
            node.RecycleInSecond(0);
            _listNodes.Remove(node);
        }
        _timeOutNodes.Clear();
    }

    /// <summary>
    /// Takes a pooled instance of the band's prefab under this transform and sets it up with the
    /// frame index and that lane's start and end.
    /// </summary>
    public FrameNode CreateNode(int frameIndex, FreqBand freqBand)
    {
        int nodeIndex = (int)freqBand;
        FrameNode clone = ObjectPoolExt.Spawn(_frameNodes[nodeIndex], _transform, Vector3.zero, Quaternion.identity);
        clone.Setup(frameIndex, _posBegins[nodeIndex], _posEnds[nodeIndex]);
        return clone;
    }

    public bool IsPaused { get; private set; }

    public float PlayPercent
    {
        get
        {
            if (_audioSrc.clip)
            {
                return 1f * _audioSrc.timeSamples / _audioSrc.clip.samples;
            }

            return 0;
        }
    }

    /// <summary>
    /// Disabling stops Update, so nodes stay where they are while the audio is paused.
    /// </summary>
    public void PauseGame()
    {
        enabled = false;
        IsPaused = true;
        _audioSrc.Pause();
    }

    public void ResumeGame()
    {
        enabled = true;
        IsPaused = false;
        _audioSrc.UnPause();
    }

    public void Stop()
    {
        Log("Stop");
        rhythmTool.Stop();
        enabled = false;
        ClearLines();
    }

    /// <summary>
    /// Both limits count as inside the zone.
    /// </summary>
    private bool IsHitZone(float val)
    {
        return val >= config.minHitZone && val <= config.maxHitZone;
    }


    /// <summary>
    /// Returns the first node of the band that is in the hit zone, in spawn order, or null if there
    /// is none.
    /// </summary>
    public FrameNode GetHitLine(FreqBand freqBand)
    {
        foreach (FrameNode line in _listNodes)
        {
            if (line.Freqency == freqBand && IsHitZone(line.Y))
            {
                return line;
            }
        }

        return null;
    }
}
