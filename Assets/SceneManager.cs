/*
 * Loads scenes by GDScene name, either synchronously or asynchronously, and walks back through
 * each scene's back scene when Escape is pressed or Back is called. Async loads report progress
 * through LoadingAsyncEvent.
 */
using UnityEngine;
using System.Collections;
using CalsaLio;
using System;
using System.Collections.Generic;

public class SceneManager : GCService
{
    public System.Action<bool,AsyncOperation> LoadingAsyncEvent;
    public bool isEscapeToBack = true;
    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so a held Escape goes back once.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isEscapeToBack)
        {
            Back(true);
        }
    }

    public void Load(GDScene gameScene, bool isAsync = false)
    {
        if (!isAsync)
        {
            Application.LoadLevel(gameScene.Name);

        }
        else
        {
            AsyncOperation async = Application.LoadLevelAsync(gameScene.Name);
            // With activation held, Unity stops progress at 0.9 and does not activate the scene.
            // LoadingProcess never sets allowSceneActivation, and the handler receives the
            // AsyncOperation.
            async.allowSceneActivation = false;
            StartCoroutine(LoadingProcess(async));
        }
    }

    public void LoadAdditive(GDScene gameScene, bool isAsync = false)
    {
        if (!isAsync)
        {
            Application.LoadLevelAdditive(gameScene.Name);

        }
        else
        {
            AsyncOperation async = Application.LoadLevelAdditiveAsync(gameScene.Name);
            async.allowSceneActivation = false;
            StartCoroutine(LoadingProcess(async));
        }
    }

    IEnumerator LoadingProcess(AsyncOperation async)
    {
        // Reports false each frame until progress reaches 0.9, then reports true once.
        while (!async.isDone && async.progress < 0.9f)
        {
            if (LoadingAsyncEvent != null) LoadingAsyncEvent.Invoke(false,async);
            yield return null;

        }

        if (LoadingAsyncEvent != null) LoadingAsyncEvent.Invoke(true, async);
    }

    public void Back(bool firstToQuit = true)
    {
        var currentScene = GDScene.CurrentScence;
        // With no back scene, the app quits only if firstToQuit is true, and Escape stops calling
        // Back from then on. Otherwise BackToScene is raised before the back scene loads
        // synchronously.
        if (currentScene.BackScene == null)
        {
            Debug.Log("Back Quit");
            if (firstToQuit)
            {
                isEscapeToBack = false;
                Application.Quit();
            }
        }
        else
        {
            Log("Back To New Scene: {0}", currentScene.BackScene.Name);
            RaiseEvent<GameEvents,GDScene>(GameEvents.BackToScene, currentScene.BackScene);

            Load(currentScene.BackScene);
        }
    }
}
