/*
 * Defines stored settings for music and sound volume, effects and vibration, each with a key and a
 * default. When the app starts, both stored volumes are applied to CAudio.
 */
using UnityEngine;
using CalsaLio;

public class GameSetting : GCService
{
    public static readonly GDState<float> MusicVolume = GDState<float>.Create("__musicVolume", 0.8f);
    public static readonly GDState<float> SoundVolume = GDState<float>.Create("__soundVolume", 0.8f);
    public static readonly GDState<bool> EffectEnabled = GDState<bool>.Create("__effectState", true);
    public static readonly GDState<bool> ViberateEnabled = GDState<bool>.Create("_viberateState", true);

    protected override void OnAppStart(GCPlay sender)
    {
        base.OnAppStart(sender);
        CAudio.SetPlaylistVolume(MusicVolume.Value);
        CAudio.SetSoundVolume(SoundVolume.Value);
    }
}
