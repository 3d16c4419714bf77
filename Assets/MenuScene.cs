/*
 * Routes the menu's Play and Option button events to scene loads, and shows an interstitial ad on
 * some entries to the menu.
 */
using UnityEngine;
using CalsaLio;
using UnityEngine.UI;

public class MenuScene : GCObject
{
    /// <summary>
    /// This is static, so it survives scene reloads. The ad shows on the first Start, the next
    /// three Starts skip it, and the fourth shows it again.
    /// </summary>
    static int showTimes = 0;
    void Start()
    {
        RegisterEvent<GameEvents, UIEventButton>(GameEvents.PlayOnMenu, OnPlayClicked);
        RegisterEvent<GameEvents, UIEventButton>(GameEvents.OptionOnMenu, OnOptionClicked);
        if (showTimes <= 0)
        {
            showTimes = 3;
            AdShower.Inters.ShowInters();
        }
        else
        {
            showTimes--;
        }
    }
    private void OnPlayClicked(UIEventButton sender)
    {
        G<SceneLoader>().LoadScene(SceneDefined.Song);
    }
    private void OnOptionClicked(UIEventButton sender)
    {
        G<SceneLoader>().LoadScene(SceneDefined.Option);
    }
}
