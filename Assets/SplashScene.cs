using System.Collections;
using CalsaLio;
using UnityEngine;

/// <summary>
/// The Splash scene: once the app has started, it waits splashTime seconds and loads Menu.
/// </summary>
public class SplashScene : GCObject
{
    public float splashTime = 1.5f;

    /// <summary>
    /// Registered in Awake, before GCPlay.Start raises OnAppStart.
    /// </summary>
    public override void OnRegistered()
    {
        base.OnRegistered();
        RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppStart, OnAppStart);
    }

    private void OnAppStart(GCPlay sender)
    {
        StartCoroutine(LoadMenu());
    }

    private IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(splashTime);
        G<SceneLoader>().LoadScene(SceneDefined.Menu);
    }
}
