/*
 * Shows a loading overlay around scene changes. LoadScene shows the overlay, turns escape-to-back
 * off and asks SceneManager to load. SceneManager reports back through LoadingAsyncEvent, which is
 * hooked in OnAppStart. When loading is done, ActivateScene waits, allows activation, shrinks the
 * icon and fades the background. It then hides the overlay and raises SceneActived, which other
 * scenes use to start play or show banners. HideLoading restores the icon scale, background alpha
 * and texts so the next show starts clean.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CalsaLio;

public class SceneLoader : GCService
{

    public System.Action activeSceneCompleted;

    public Image bg;
    public GameObject icon;
    public Text actText;

    public Text titleText;

    /// <summary>
    /// Holds the background's alpha as captured at app start, which FadeOut treats as full opacity.
    /// For example, an alpha of 0.8 with percent 0.5 gives 0.4.
    /// </summary>
    float _alpha;

    protected override void OnAppStart(GCPlay sender)
    {
        _alpha = bg.color.a;
        G<SceneManager>().LoadingAsyncEvent += LoadingProcess;
        HideLoading();
    }

    public void LoadScene(GDScene scene, bool isShowLoading = true)
    {
        if (isShowLoading)
        {
            ShowLoading("Loading...");
        }
        // Escape-to-back is off while loading and is turned back on in ActivateScene.
        G<SceneManager>().isEscapeToBack = false;
        G<SceneManager>().Load(scene,true);
    }

    void LoadingProcess(bool isDone, AsyncOperation async)
    {
        // Only a finished load starts activation, and activation waits on allowSceneActivation.
        // It runs on the SceneManager, because this overlay is inactive when loading is not shown.
        if (isDone)
        {
            G<SceneManager>().StartCoroutine(ActivateScene(async));
        }
    }

    void FadeOut(float percent)
    {
        Color c = bg.color;
        c.a = percent * _alpha;
        bg.color = c;
    }

    IEnumerator ActivateScene(AsyncOperation async)
    {
        yield return new WaitForSeconds(0.5f);
        // Activation is allowed only after the 0.5s wait. The overlay's hide and the SceneActived
        // event come later still, after both tweens finish.
        async.allowSceneActivation = true;
        LeanTween.scale(icon, Vector3.zero, 0.5f)
                .setFrom(0)
                .setOnComplete(() =>
                {
                    LeanTween.alpha(bg.gameObject.GetComponent<RectTransform>(), 0, 0.2f)
                        .setEase(LeanTweenType.easeOutQuart)
                        .setOnComplete(() =>
                        {
                            HideLoading();
                            RaiseEvent<GameEvents,object>(GameEvents.SceneActived,this);
                        });
                });
        // Escape-to-back is turned back on as soon as the tweens start, before the overlay is
        // hidden.
        G<SceneManager>().isEscapeToBack = true;
    }

    public void ShowLoading(string text, Color? c = null)
    {
        // The text colour defaults to white when none is given.
        actText.color = c.HasValue ? c.Value : Color.white;
        actText.text = text;
        this.gameObject.SetActive(true);
    }

    public void HideLoading()
    {
        gameObject.SetActive(false);
        icon.transform.localScale = Vector3.one;
        // Alpha is restored to fully opaque because the fade in ActivateScene takes it to 0.
        bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 1);
        titleText.text = string.Empty;
        actText.text = string.Empty;
    }

    public void UpdateMessage(string message = "")
    {
        actText.text = message;
    }

    public void UpdateTitle(string title = "")
    {
        titleText.text = title;
    }
}
