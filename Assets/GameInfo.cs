/*
 * Holds the current game's mode, song and hit statistics in static fields shared across scenes,
 * along with fixed score values.
 */
using UnityEngine;

public static class GameInfo
{
    public const int MaxCombo = 10;
    public const int NormalScore = 5;
    public const int PerfectScore = 10;

    public static GameMode gameMode;
    public static int score = 0, combo = 0;
    public static int numHitSuccess = 0;
    public static int numHitMiss = 0;
    public static int numPerfect = 0;
    public static int numGreat = 0;
    public static int numGood = 0;
    public static int numBad = 0;

    public static SongInfo song = null;

    /// <summary>
    /// Zeroes the score, the combo and every hit counter, and leaves gameMode and song as they are.
    /// </summary>
    public static void ResetScore()
    {
        score = 0;
        combo = 0;
        numHitSuccess = 0;
        numHitMiss = 0;
        numPerfect = 0;
        numGreat = 0;
        numGood = 0;
        numBad = 0;
    }
}
