/*
 * Runs the play screen while RhythmController plays the song. It listens for game events covering
 * taps, timed-out nodes, auto hits, pause, replay, song end and back navigation. OnTapNode turns
 * each tap into miss or success counts, a combo and a score, all stored in the static GameInfo.
 * Update shows the combo and progress every frame and drops the combo after a timeout. Pausing
 * disables this component so Update stops, and resuming or replaying enables it again. The pause
 * and end dialogs slide in from 1000 units below and slide out to y -1000 with LeanTween.
 */
using UnityEngine;
using System.Collections;
using CalsaLio;
using UnityEngine.UI;

public class PlayScene : GCObject
{
    public Button pauseButton;

    public Button autoLower;

    public Button autoMid;
    public Button autoHigh;

    public Text scoreText;

    public Text comboText;

    public Slider playPercent;

    public TapButton lowerTapButton;

    public TapButton midTapButton;

    public TapButton highTapButton;

    public RectTransform pauseDialog;

    public RectTransform endGameDialog;

    public EndGameDialogUI endGameDialogUI;

    public PauseGameDialogUI pauseGameDialogUI;

    public Sprite[] textSprites;

    RhythmController _rhythm;

    /// <summary>
    /// Counts consecutive successful taps since the last miss or combo reset, and feeds the combo
    /// formula in OnTapNode.
    /// </summary>
    int _numberHitted = 0;

    /// <summary>
    /// Counts consecutive misses and is cleared by any success. A second miss in a row is counted
    /// as Bad.
    /// </summary>
    int _miss = 0;

    /// <summary>
    /// Sets how many seconds after the last hit, forgotten node or resume Update waits before
    /// dropping the combo. It applies only while _isMissing is set.
    /// </summary>
    public float hitTimeOut = 2.5f;

    float _lastHitTime = 1f;

    /// <summary>
    /// Counts timed-out nodes while the combo is at least 2. The third one resets the combo.
    /// </summary>
    int _forgetNode = 0;

    /// <summary>
    /// Set when a node times out and cleared by any tap or combo reset. It arms the combo timeout
    /// in Update.
    /// </summary>
    bool _isMissing;

    void Start()
    {
        _rhythm = G<RhythmController>();
        RegisterEvent<GameEvents, object>(GameEvents.SceneActived, OnSceneActived);
        RegisterEvent<GameEvents, object>(GameEvents.EndPlayGame, EndPlaySong);
        RegisterEvent<GameEvents, TapButton>(GameEvents.TapNode, OnTapNode);
        RegisterEvent<GameEvents, FrameNode>(GameEvents.NodeTimeOut, OnForgetTapNode);
        // Both NewGame and Back go to Back, which stops play and loads the Song scene. BackToScene
        // only stops and unmutes, without loading a scene.
        RegisterEvent<GameEvents, UIEventButton>(GameEvents.NewGame,Back);
        RegisterEvent<GameEvents, UIEventButton>(GameEvents.Back, Back);
        RegisterEvent<GameEvents, GDScene>(GameEvents.BackToScene, OnNewGame);
        RegisterEvent<GameEvents, UIEventButton>(GameEvents.PauseGame, OnPauseGame);
        RegisterEvent<GameEvents, UIEventButton>(GameEvents.Replay, OnReplayGame);
        RegisterEvent<GameEvents, FrameNode>(GameEvents.AutoHit, OnAutoHitNode);

        autoLower.onClick.AddListener(AutoLowerMode);
        autoMid.onClick.AddListener(AutoMidMode);
        autoHigh.onClick.AddListener(AutoHighMode);
    }

    /// <summary>
    /// Each auto toggle flips its band's config flag and shows the state through button alpha: 0.95
    /// when on, 0.5 when off.
    /// </summary>
    void AutoLowerMode()
    {
        _rhythm.config.isAutoLower = !_rhythm.config.isAutoLower;
        autoLower.GetComponent<Image>().color = new Color(1, 1, 1, _rhythm.config.isAutoLower ? 0.95f : 0.5f);
    }

    void AutoMidMode()
    {
        _rhythm.config.isAutoMid = !_rhythm.config.isAutoMid;
        autoMid.GetComponent<Image>().color = new Color(1, 1, 1, _rhythm.config.isAutoMid ? 0.95f : 0.5f);
    }

    void AutoHighMode()
    {
        _rhythm.config.isAutoHigh = !_rhythm.config.isAutoHigh;
        autoHigh.GetComponent<Image>().color = new Color(1, 1, 1, _rhythm.config.isAutoHigh ? 0.95f : 0.5f);
    }

    /// <summary>
    /// Presses the button for the node's band, then releases all three buttons, so no button stays
    /// down. A node with any other band only causes the releases.
    /// </summary>
    private void OnAutoHitNode(FrameNode node)
    {
        switch (node.Freqency)
        {
            case FreqBand.Lower:
                lowerTapButton.TapDown();
                break;
            case FreqBand.Mid:
                midTapButton.TapDown();
                break;
            case FreqBand.High:
                highTapButton.TapDown();
                break;
            default:
                break;
        }
        lowerTapButton.TapUp();
        midTapButton.TapUp();
        highTapButton.TapUp();
    }

    void OnNewGame(GDScene nextScene)
    {
        _rhythm.Stop();
        G<GCAudio>().MutePlaylist(false);
    }

    void Back(UIEventButton sender)
    {
        OnNewGame(null);
        G<SceneLoader>().LoadScene(SceneDefined.Song);
    }

    void OnSceneActived(object sender)
    {
        _rhythm.Play();
    }

    /// <summary>
    /// Stops and resets the score and progress bar, then slides the pause dialog off to y -1000
    /// over 0.5s. The sender stays inactive until that tween completes. On completion, play
    /// restarts and the component is re-enabled, because a pause before the end may have disabled
    /// it.
    /// </summary>
    void OnReplayGame(UIEventButton sender)
    {
        endGameDialog.gameObject.SetActive(false);
        sender.IsActive = false;
        _rhythm.Stop();
        GameInfo.ResetScore();
        playPercent.value = 0f;
        pauseDialog.gameObject.SetActive(true);
        pauseButton.image.sprite = pauseButton.spriteState.disabledSprite;
        LeanTween.move(pauseDialog, new Vector3(0, -1000, 0), 0.5f).setEase(LeanTweenType.easeInOutBack)
            .setOnComplete(() =>
            {
                pauseDialog.gameObject.SetActive(false);
                sender.IsActive = true;
                StartCoroutine(EnablePauseButton());
                _rhythm.Play();
                this.enabled = true;
            })
            ;
    }

    void OnPauseGame(UIEventButton sender)
    {
        // The button stays non-interactable until a coroutine turns it back on, so a pause or
        // resume cannot be toggled again mid-animation.
        pauseButton.interactable = false;
        if (_rhythm.IsPaused)
        {
            pauseButton.image.sprite = pauseButton.spriteState.disabledSprite;
            LeanTween.move(pauseDialog, new Vector3(0, -1000, 0), 0.8f).setEase(LeanTweenType.easeInBack)
            .setOnComplete(() =>
            {
                pauseDialog.gameObject.SetActive(false);
                StartCoroutine(ResumeGameInSecond());
            })
            ;
        }
        else
        {
            // Disabling the component stops Update, which freezes the combo timeout and the
            // progress bar during the pause.
            this.enabled = false;
            pauseButton.image.sprite = pauseButton.spriteState.pressedSprite;
            _rhythm.PauseGame();
            StartCoroutine(EnablePauseButton());
            pauseGameDialogUI.Update(PlayedPercent);
            // Setting both offsets to (0, -1000) places the dialog 1000 units down before the
            // tween slides it back to zero.
            pauseDialog.offsetMin = new Vector2(0, -1000);
            pauseDialog.offsetMax = new Vector2(0, -1000);
            pauseDialog.gameObject.SetActive(true);
            LeanTween.move(pauseDialog, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);
            AdShower.IntersThree.ShowInters();
        }
    }

    /// <summary>
    /// After the delay, _lastHitTime is reset so the combo timeout in Update counts from the
    /// resume, not from before the pause.
    /// </summary>
    IEnumerator ResumeGameInSecond(float second = 0.5f)
    {
        yield return new WaitForSeconds(second);
        _rhythm.ResumeGame();
        _lastHitTime = Time.time;
        this.enabled = true;
        StartCoroutine(EnablePauseButton());
    }

    IEnumerator EnablePauseButton()
    {
        yield return new WaitForSeconds(0.5f);
        pauseButton.interactable = true;
    }

    void EndPlaySong(object sender)
    {
        Debug.Log("End Play");
        // The pause button stays off after the song ends. Only a replay turns it back on, through
        // EnablePauseButton.
        pauseButton.interactable = false;
        endGameDialogUI.Update(PlayedPercent);
        endGameDialog.offsetMin = new Vector2(0, -1000);
        endGameDialog.offsetMax = new Vector2(0, -1000);
        endGameDialog.gameObject.SetActive(true);
        LeanTween.move(endGameDialog, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);

    }

    /// <summary>
    /// The value is rounded up, so a progress of 0.123 gives 12.3 and shows 13.
    /// </summary>
    public int PlayedPercent
    {
        get
        {
            return Mathf.CeilToInt(_rhythm.PlayPercent * 100f);
        }
    }

    void OnTapNode(TapButton button)
    {
        int score = button.Score;
        // A score of 0 counts as a miss. It clears the hit streak and sets the combo to 1. Only
        // the second and later consecutive misses show textSprites[0] and count as Bad.
        if (score == 0)
        {
            _miss++;
            _numberHitted = 0;
            GameInfo.combo = 1;
            GameInfo.numHitMiss++;
            if (_miss > 1)
            {
                Debug.Log("Bad. Miss too 2 times");
                button.ShowText(textSprites[0]);
                GameInfo.numBad++;
            }
            else
            {
                Debug.Log("Miss!");
            }
        }
        else
        {
            _lastHitTime = Time.time;
            GameInfo.numHitSuccess++;
            _miss = 0;
            _numberHitted++;
            // For a streak of n hits, the combo is 1 up to n = 5 and then (n - 2) / 2 with integer
            // division. So n = 6 gives 2, n = 8 gives 3, and the result is capped at MaxCombo.
            int combo = _numberHitted > 3 ? _numberHitted - 2 : 1;
            combo = combo > 1 ? combo / 2 : 1;
            if (combo > GameInfo.MaxCombo)
            {
                combo = GameInfo.MaxCombo;
            }
            GameInfo.combo = combo;
            // GetComboText also increments the Perfect, Great or Good counter, so every successful
            // tap with a combo above 2 adds one rating.
            var sprite = GetComboText();
            if (sprite)
            {
                button.ShowText(sprite);
            }
            UpdateScore(score);
        }
        // Any tap, hit or miss, disarms the combo timeout.
        _isMissing = false;
    }

    /// <summary>
    /// Combo 3–6 maps to Good (textSprites[1]), 7–9 to Great (textSprites[2]), and 10 or more to
    /// Perfect (textSprites[3]). A combo of 1–2 returns null and counts nothing, so textSprites
    /// needs at least four entries.
    /// </summary>
    Sprite GetComboText()
    {
        if (GameInfo.combo > 9)
        {
            GameInfo.numPerfect++;
            return textSprites[3];
        }
        else if (GameInfo.combo > 6)
        {
            GameInfo.numGreat++;
            return textSprites[2];
        }
        else if (GameInfo.combo > 2)
        {
            GameInfo.numGood++;
            return textSprites[1];
        }
        return null;
    }

    void UpdateScore(int score)
    {
        int lastScore = GameInfo.score;
        // The full amount, score times combo, is added at once, so a base score of 100 at combo 3
        // adds 300. iTween then animates the display from the old total, calling OnUpdateScoreText
        // and OnUpdateScoreTextCompleted by name, so renaming either method silently stops the
        // animation. The completion callback writes the exact final total.
        GameInfo.score += score * GameInfo.combo;
        // do count scroll.
        iTween.ValueTo(
            gameObject, 
            iTween.Hash("from", lastScore, "to", GameInfo.score, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo, "onupdate", "OnUpdateScoreText", "oncomplete", "OnUpdateScoreTextCompleted")
        );
    }

    void OnUpdateScoreText(int newValue)
    {
        scoreText.text = newValue.ToString("N0");
    }

    void OnUpdateScoreTextCompleted()
    {
        scoreText.text = GameInfo.score.ToString("N0");
    }

    void OnForgetTapNode(FrameNode node)
    {
        // At combo 1 there is nothing to lose, so forgotten nodes are not counted and the timeout
        // is not armed.
        if (GameInfo.combo < 2)
        {
            _forgetNode = 0;
            return;
        }
        _forgetNode++;
        if (_forgetNode > 2)
        {
            LogWarn("Forgot node");
            _forgetNode = 0;
            ResetCombo();
        }
        // Each counted node also restarts the timeout clock, so without a tap within hitTimeOut,
        // Update drops the combo even before a third forgotten node.
        _isMissing = true;
        _lastHitTime = Time.time;
    }

    /// <summary>
    /// This clears the combo and the streak only; _miss, the score and the rating counters are left
    /// as they are.
    /// </summary>
    void ResetCombo()
    {
        LogWarn("Reset Combo");
        GameInfo.combo = 1;
        _numberHitted = 0;
        _isMissing = false;
    }

    void Update()
    {
        comboText.text = "x" + GameInfo.combo;
        if (_isMissing && GameInfo.combo > 1 && (Time.time - _lastHitTime) > hitTimeOut)
        {
            Debug.LogWarning("Combo Timeout");
            ResetCombo();
        }
        playPercent.value = _rhythm.PlayPercent;
    }
}
