using System.Collections;
using CalsaLio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A lane's button. A tap hits the lane's node in the hit zone (PerfectScore in the inner half of
/// the zone, else NormalScore) or misses (Score 0), then raises TapNode with itself.
/// </summary>
public class TapButton : GCObject, IPointerDownHandler, IPointerUpHandler
{
    public FreqBand band;
    public ParticleSystem effect;
    public Image textImage;

    private const float TextSeconds = 0.5f;
    private static readonly Color PressedColor = new Color(0.6f, 0.6f, 0.6f, 1f);

    public int Score { get; private set; }

    private Image _image;
    private Color _normalColor;
    private Coroutine _hideText;

    protected override void Awake()
    {
        base.Awake();
        _image = GetComponent<Image>();
        if (_image)
        {
            _normalColor = _image.color;
        }
        if (textImage)
        {
            textImage.enabled = false;
        }
    }

    public void TapDown()
    {
        if (_image)
        {
            _image.color = PressedColor;
        }
        RhythmController rhythm = G<RhythmController>();
        // No song is moving (not started yet, paused or ended): there is nothing to hit or miss.
        if (!rhythm || !rhythm.enabled)
        {
            return;
        }
        FrameNode node = rhythm.GetHitLine(band);
        if (node)
        {
            RhythmConfig config = rhythm.config;
            bool inner = node.Y >= config.minHitZone / 2 && node.Y <= config.maxHitZone / 2;
            Score = inner ? GameInfo.PerfectScore : GameInfo.NormalScore;
            node.RecycleInSecond(0);
            if (effect && GameSetting.EffectEnabled.Value)
            {
                effect.Play();
            }
        }
        else
        {
            Score = 0;
            if (GameSetting.ViberateEnabled.Value)
            {
                Handheld.Vibrate();
            }
        }
        RaiseEvent<GameEvents, TapButton>(GameEvents.TapNode, this);
    }

    public void TapUp()
    {
        if (_image)
        {
            _image.color = _normalColor;
        }
    }

    /// <summary>
    /// Shows a rating sprite for half a second.
    /// </summary>
    public void ShowText(Sprite sprite)
    {
        if (!textImage)
        {
            return;
        }
        textImage.sprite = sprite;
        textImage.enabled = true;
        if (_hideText != null)
        {
            StopCoroutine(_hideText);
        }
        _hideText = StartCoroutine(HideText());
    }

    private IEnumerator HideText()
    {
        yield return new WaitForSeconds(TextSeconds);
        textImage.enabled = false;
        _hideText = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        TapDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TapUp();
    }
}
