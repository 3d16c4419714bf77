/*
 * Binds two volume sliders and two toggles to the GameSetting values. Start copies the stored
 * values into the controls before adding listeners, so those first assignments fire no handler and
 * rewrite nothing. Each later change is saved at once, and the volume changes are also pushed to
 * CAudio immediately. A banner is shown when the scene is activated and hidden when this object is
 * destroyed.
 */
using UnityEngine;
using CalsaLio;
using UnityEngine.UI;

public class OptionScene : GCObject
{

    public Slider musicSlider;

    public Slider soundSlider;

    public Toggle effectToggle;

    public Toggle vibrateToggle;

    protected override void Awake()
    {
        base.Awake();
        RegisterEvent<GameEvents, object>(GameEvents.SceneActived, OnSceneActived);
    }
    void OnSceneActived(object sender)
    {
        GAdsManager.Ads.ShowBanner();
    }
    void Start()
    {
        InitVal();
        musicSlider.onValueChanged.AddListener(MusicChanged);
        soundSlider.onValueChanged.AddListener(SoundChanged);
        effectToggle.onValueChanged.AddListener(EffectChanged);
        vibrateToggle.onValueChanged.AddListener(VibrateChanged);
    }

    private void MusicChanged(float val)
    {
        Log("Music: {0}", val);
        GameSetting.MusicVolume.Value = val;
        CAudio.SetPlaylistVolume(val);
    }

    private void SoundChanged(float val)
    {
        Log("Sound: {0}", val);
        GameSetting.SoundVolume.Value = val;
        CAudio.SetSoundVolume(val);
    }

    /// <summary>
    /// The effect and vibrate handlers only store the new value; nothing in this class applies it
    /// further.
    /// </summary>
    private void EffectChanged(bool val)
    {
        Log("Effect: {0}", val);
        GameSetting.EffectEnabled.Value = val;
    }

    private void VibrateChanged(bool val)
    {
        Log("Viberate: {0}", val);
        GameSetting.ViberateEnabled.Value = val;
    }

    private void InitVal()
    {
        musicSlider.value = GameSetting.MusicVolume.Value;
        soundSlider.value = GameSetting.SoundVolume.Value;
        effectToggle.isOn = GameSetting.EffectEnabled.Value;
        vibrateToggle.isOn = GameSetting.ViberateEnabled.Value;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GAdsManager.Ads.HideBanner();
    }
}
