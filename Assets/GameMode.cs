/// <summary>
/// The play modes, in the order of GuitarRhythm3.modes and destroyDelay.
/// </summary>
public enum GameMode
{
    Easy,
    Normal,
    Hard
}
