/*
 * Sends the Back UI button event to SceneManager.Back, and it starts doing so once this service is
 * registered.
 */
using UnityEngine;
using CalsaLio;


public class ActionCenter : GCService
{
    public override void OnRegistered()
    {
        base.OnRegistered();

        RegisterEvent<GameEvents, UIEventButton>(GameEvents.Back,OnBackScene);

        LogWarn("Register...");
    }

    void OnBackScene(UIEventButton button)
    {
        Log("Back.....");
        G<SceneManager>().Back();
    }
}
