/*
 * Turns a RhythmTool analysis into note objects along up to five lanes and times them out.
 * StartAnalyseClip loads a clip and polls until analysis finishes before calling back. StartGame
 * then clears old notes, pools linePrefab, picks a smoothing value and a timeout by mode, and
 * starts playback after a delay. Each Update advances RhythmTool, spawns notes for frames up to
 * 200 ahead, and hands notes whose frame has been reached to jobs that raise NodeTimeOut and later
 * drop them; GetHitLine searches both stages. EndPlayGame is raised once when the last frame is
 * reached, and Stop kills pending jobs and clears the notes.
 */
using CalsaLio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[System.Serializable]
public class GuitarRhythm3 : GCService
{
    /// <summary>
    /// Lanes scanned per frame. delayCreateLineTime and the lane row of _notes need at least this
    /// many entries.
    /// </summary>
    [Range(1, 5)]
    public int numberLine = 5;

    public bool isDebug = false;

    private bool _isStarted = false;
    public RhythmTool rhythmTool;
    public GameObject linePrefab;
    public float minHitZone = 1;
    public float maxHitZone = 2.2f;
    /// <summary>
    /// Minimum seconds between notes for each lane, counted by CanCreate and indexed by lane.
    /// </summary>
    public float[] delayCreateLineTime = new float[0];
    public float minOnset = 5;
    /// <summary>
    /// modes and destroyDelay are indexed by the mode passed to StartGame, so with these defaults
    /// only 0 to 2 are valid.
    /// </summary>
    public float[] modes = new float[] { 0.02f, 0.03f, 0.05f };
    public float[] destroyDelay = new float[] { 0.2f, 0.1f, 0.05f };
    private float[] _countTime;
    private float _smoothTime;
    private float _delayTime;
    private float _deltaMove;
    /// <summary>
    /// Last frame already scanned for notes. The value -1 makes the first scan start at frame 0.
    /// </summary>
    private int _lastFrame = -1;
    private IEnumerator _waitForAnalysis;

    public int nodeLive = 0;

    private Frame[][] _frames;
    private List<FrameNode> _listLines = new List<FrameNode>();

    private List<FrameNode> _movinglines = new List<FrameNode>();
    private FreqBand[][] _notes = new FreqBand[0][];
    private AudioSource _audioSource;
    private Vector3[] _posBegins;
    private Vector3[] _posEnds;

    /// <summary>
    /// Pending DelayDestroyNote jobs, kept so that pause, resume and Stop can reach them.
    /// </summary>
    private List<JobCoroutine> _lstJobDestroyNode = new List<JobCoroutine>();

    public bool IsPaused { get; private set; }

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Each point's first child gives a lane's start position and the point itself gives its end. A
    /// null entry leaves both at Vector3.zero. CreateLine indexes these arrays by band.
    /// </summary>
    public void SetPoints(Transform[] points)
    {
        _posBegins = new Vector3[points.Length];
        _posEnds = new Vector3[points.Length];

        for (int i = 0; i < _posEnds.Length; i++)
        {
            if (points[i])
            {
                _posBegins[i] = points[i].GetChild(0).position;
                _posEnds[i] = points[i].position;
            }
        }
    }

    private void ClearLines()
    {
        ObjectPoolExt.DestroyAll(this.linePrefab);

        this._movinglines.Clear();

        this._outLine.Clear();
    }

    private List<FrameNode> _outLine = new List<FrameNode>();

    /// <summary>
    /// Takes a pooled instance of the prefab, names it after the band (for example "Lower Node")
    /// and places it at the lane's start.
    /// </summary>
    private FrameNode CreateLine(int index, FreqBand band, float onset)
    {
        Vector3 begin =  this._posBegins[(int)band];
        Vector3 end = this._posEnds[(int)band];

        GameObject node = ObjectPoolExt.Spawn(this.linePrefab, transform, Vector3.zero, Quaternion.identity);
        node.name = band.ToString("G") + " Node";
        node.transform.position = begin;
        return null;
    }

    /// <summary>
    /// Adds Time.deltaTime to the lane timer on each call and allows a note once the timer reaches
    /// the lane's delay, then resets it. Time is added per call, not per rendered frame, so an
    /// Update that scans many new frames adds deltaTime once for each qualifying frame. With a
    /// delay of 0, every call passes.
    /// </summary>
    private bool CanCreate(int noteIndex)
    {
        _countTime[noteIndex] += Time.deltaTime;
        if (_countTime[noteIndex] >= delayCreateLineTime[noteIndex])
        {
            _countTime[noteIndex] = 0;
            return true;
        }
        return false;
    }

    public void StartAnalyseClip(AudioClip clip, Action callback)
    {
        // If RhythmTool rejects the clip, the method returns and the callback never runs.
        if (!rhythmTool.NewSong(clip))
        {
            Debug.Log("New Song Fail");
            return;
        }

        this._isStarted = false;
        // The running wait is stopped through the enumerator it was started with.
        if (_waitForAnalysis != null)
            StopCoroutine(_waitForAnalysis);
        _waitForAnalysis = this.WaitForAnalysis(callback);
        StartCoroutine(_waitForAnalysis);
    }

    /// <summary>
    /// Checks IsDone once per rendered frame, and the callback is optional.
    /// </summary>
    private IEnumerator WaitForAnalysis(Action callback)
    {
        while (!this.rhythmTool.IsDone)
        {
            Debug.Log(Time.time + ". Wait for WaitForAnalysis...");
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public bool StartGame(float inSecond, int mode)
    {
        // Refuses and returns false while a game is running or analysis is unfinished. _isStarted
        // only turns true after the inSecond wait in StartGamePlay.
        if (this._isStarted || !this.rhythmTool.IsDone)
        {
            Debug.LogError("Can not start game... reset please " + this._isStarted + "," + this.rhythmTool.IsDone);
            return false;
        }

        ClearLines();
        ObjectPoolExt.CreatePool(linePrefab, 20);
        this._smoothTime = this.modes[mode];
        this._delayTime = this.destroyDelay[mode];
        this._lastFrame = -1;
        Debug.Log(Time.time + " Start Game In " + inSecond);

        StartCoroutine(StartGamePlay(inSecond));
        return true;
    }

    /// <summary>
    /// Sets IsPaused and pauses each pending timeout job.
    /// </summary>
    public void PauseGame()
    {
        this.IsPaused = true;
        foreach (JobCoroutine job in _lstJobDestroyNode)
        {
            job.pause();
        }
    }

    public void ResumeGame()
    {
        this.IsPaused = false;
        foreach (JobCoroutine job in _lstJobDestroyNode)
        {
            job.unpause();
        }
    }

    public float PlayPercent
    {
        get
        {
            // Fraction of the clip played, taken from sample positions: 44100 of 441000 samples
            // gives 0.1. The 1f factor forces float division. Without a source or a clip the
            // result is 0.
            if (this._audioSource && this._audioSource.clip)
            {
                return 1f * this._audioSource.timeSamples / this._audioSource.clip.samples;
            }

            return 0;
        }
    }

    IEnumerator StartGamePlay(float inSecond)
    {
        // The wait is in scaled game time, and playback starts only after it.
        yield return new WaitForSeconds(inSecond);
        this._isStarted = true;
        this.IsPaused = false;
        Debug.Log("SmoonthTime:" + this._smoothTime);
        Debug.Log("Hit Timeout:" + this._delayTime);
        rhythmTool.Play();

        Debug.Log("GO..");
    }

    void Update()
    {
        rhythmTool.Update();

        if (isDebug)
        {
            rhythmTool.DrawDebugLines();
        }

        UpdateLines();

        // The end of the song is detected by reaching the last analysed frame, once per game.
        if (this._isStarted && rhythmTool.CurrentFrame == rhythmTool.TotalFrames - 1)
        {
            this._isStarted = false;
            RaiseEvent<GameEvents,GuitarRhythm3>(GameEvents.EndPlayGame, this);
        }
    }

    /// <summary>
    /// Approaching notes are searched before retired ones. The first note that matches the band is
    /// returned, and null if none does.
    /// </summary>
    public FrameNode GetHitLine(FreqBand band)
    {
        foreach (FrameNode note in this._movinglines)
        {
            if (note.Freqency == band)
                return note;
        }

        foreach (FrameNode note in this._outLine)
        {
            if (note.Freqency == band)
                return note;
        }

        return null;
    }

    private void UpdateLines()
    {
        // Extends the scan window to 200 frames ahead of playback, starting after the last scanned
        // frame, so each frame is examined once. For example, at CurrentFrame 50 with _lastFrame
        // 249 the loop body does not run.
        for (int i = _lastFrame + 1; i < rhythmTool.CurrentFrame + 200; i++)
        {
            if (i > rhythmTool.TotalFrames - 1) break;
            AddLine(i);
            _lastFrame = i;
        }

        // _listLines collects notes to retire, because removing them from _movinglines inside the
        // foreach would throw InvalidOperationException.
        this._listLines.Clear();

        foreach (FrameNode movingLine in this._movinglines)
        {
            this._deltaMove = 0;
            // _deltaMove adds lane 0's smoothed magnitude times _smoothTime over the frames still
            // ahead of the note. It then subtracts the part of the current frame already played,
            // given by Interpolation.
            for (int i = this.rhythmTool.CurrentFrame; i < movingLine.Index; i++)
            {
                this._deltaMove += this._frames[0][i].magnitudeSmooth * this._smoothTime;
            }

            this._deltaMove -= this._frames[0][this.rhythmTool.CurrentFrame].magnitudeSmooth * this._smoothTime * rhythmTool.Interpolation;

            if (this.rhythmTool.CurrentFrame >= movingLine.Index)
            {
                this._listLines.Add(movingLine);
            }
        }

        foreach (FrameNode line in this._listLines)
        {
            this._movinglines.Remove(line);
            // Each retired note gets its own DelayDestroyNote job, and NodeDestroyCompleted prunes
            // the list when a job ends.
            JobCoroutine job = JobCoroutine.make(DelayDestroyNote(line), false);
            job.jobComplete += NodeDestroyCompleted;
            _lstJobDestroyNode.Add(job);
            job.start();
        }
    }

    private void NodeDestroyCompleted(bool isKilled)
    {
        // Removes every job that is no longer running, walking backward so RemoveAt does not skip
        // entries. The flag argument is not read.
        for (int i = _lstJobDestroyNode.Count - 1; i >= 0; i--)
        {
            if (!_lstJobDestroyNode[i].running)
            {
                _lstJobDestroyNode.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// During _delayTime the note stays in _outLine, so GetHitLine can still return it after its
    /// frame has passed. After that, NodeTimeOut is raised and the note stays findable for five
    /// more seconds.
    /// </summary>
    IEnumerator DelayDestroyNote(FrameNode line)
    {
        _outLine.Add(line);

        yield return new WaitForSeconds(_delayTime);

        this.RaiseEvent<GameEvents, FrameNode>(GameEvents.NodeTimeOut,line);


        yield return new WaitForSeconds(5);

        _outLine.Remove(line);
    }

    private void AddLine(int frameIndex)
    {
        // Lanes are tried in order and the loop stops at the first lane that gets a note, so each
        // frame yields at most one note. CanCreate only runs when the onset exceeds minOnset, so
        // lane timers advance only on such frames.
        float onset = 0;
        for (int i = 0; i < numberLine; i++)
        {
            onset = _frames[i][frameIndex].onset;

            if (onset > minOnset && CanCreate(i))
            {
                // The note's band comes from the _notes row for the current lane count.
                _movinglines.Add(CreateLine(frameIndex, this._notes[this.numberLine - 1][i], onset));
                break;
            }
        }
    }

    /// <summary>
    /// Half-open range: minHitZone counts as inside, maxHitZone does not.
    /// </summary>
    private bool IsHitZone(float z)
    {
        return z >= minHitZone && z < maxHitZone;
    }



    public void Stop()
    {
        Debug.Log("Stop");
        _isStarted = false;
        rhythmTool.Stop();

        // The completion handler is detached before each kill, and the list is cleared in one step
        // afterward.
        foreach (JobCoroutine job in _lstJobDestroyNode)
        {
            job.jobComplete -= NodeDestroyCompleted;
            job.kill();
        }
        _lstJobDestroyNode.Clear();
        ClearLines();
    }

    public bool IsStarted
    {
        get
        {
            return this._isStarted;
        }
    }
}
