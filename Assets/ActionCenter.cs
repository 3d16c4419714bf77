using UnityEngine;
using CalsaLio;


public class ActionCenter : GCService
{
    public ActionCenter()
    {

    }

    /// <summary>
    /// Sends UI Back buttons to SceneManager.Back with its default firstToQuit, so Back on a root
    /// scene quits the app.
    /// </summary>
    public override void OnRegistered()
    {
        base.OnRegistered();

        RegisterEvent<GameEvents, UIEventButton>(GameEvents.Back,OnBackScene);

        LogWarn("Register...");
    }

    void OnBackScene(UIEventButton button)
    {
        GuitarRhythm3 gui = G<GuitarRhythm3>();
        Log("Back.....");
        G<SceneManager>().Back();
    }
}
