/// <summary>
/// The game's events, raised through GEManager with the sender type each listener expects.
/// </summary>
public enum GameEvents
{
    Back,
    SelectSong,
    PlayOnMenu,
    OptionOnMenu,
    SceneActived,
    EndPlayGame,
    TapNode,
    NodeTimeOut,
    NewGame,
    BackToScene,
    PauseGame,
    Replay,
    AutoHit
}
