using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartAtSplashReachesMenuWithOneInterstitial()
    {
        Game.Start();
        string shown = Game.Run("wait 5", "show");

        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Contains("button Play", shown);
        Assert.Contains("button Option", shown);
        Assert.Equal(1, Game.Count("Play Song: Placeholder"));
        Assert.Equal(1, Game.Count("GCAdmob:Show Ins"));
        Assert.Empty(Game.Errors);
    }
}
