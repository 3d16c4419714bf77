/*
 * Declares the game's scenes and where Back leads from each. Option and Song return to Menu,
 * DeviceSongs and Play return to Song, and Splash and Menu get no back scene.
 */
using CalsaLio;

public static class SceneDefined
{
    public static readonly GDScene Splash = GDScene.Create("Splash");
    public static readonly GDScene Menu = GDScene.Create("Menu");
    public static readonly GDScene Option = GDScene.Create("Option",Menu);
    public static readonly GDScene Song = GDScene.Create("Song",Menu);
    public static readonly GDScene DeviceSongs = GDScene.Create("DeviceSongs",Song);
    public static readonly GDScene Play = GDScene.Create("Play",Song);
}
