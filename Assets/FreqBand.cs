/// <summary>
/// A note's frequency band and lane. The values index the per-lane arrays.
/// </summary>
public enum FreqBand
{
    Lower = 0,
    Mid = 1,
    High = 2
}
