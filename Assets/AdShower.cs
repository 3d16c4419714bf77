/*
 * Throttles interstitial ads. Each AdShower counts calls to ShowInters and passes only every Nth
 * one on to GAdsManager.Ads.ShowInters, then starts the count again.
 */
using CalsaLio;

public class AdShower
{
    private int _intersCountdown;
    public AdShower(int countdown)
    {
        _intersCountdown = countdown;
        _intersCount = _intersCountdown;
    }

    public static readonly AdShower Inters = new AdShower(1);
    public static readonly AdShower IntersTwo = new AdShower(2);
    public static readonly AdShower IntersThree = new AdShower(3);
    public static readonly AdShower IntersFive = new AdShower(5);
    public static readonly AdShower IntersSix = new AdShower(6);

    /// <summary>
    /// Field initializers run before the constructor body, so the constructor's value replaces this
    /// 0.
    /// </summary>
    private int _intersCount = 0;
    public void ShowInters()
    {
        // With a countdown of 3, calls one and two only decrement. Call three reaches 0, resets
        // the count to 3 and shows the ad.
        _intersCount--;
        if (_intersCount <= 0)
        {
            _intersCount = _intersCountdown;
            GAdsManager.Ads.ShowInters();
        }
    }
}
