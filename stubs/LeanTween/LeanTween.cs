// Stand-in for the LeanTween asset: scale, alpha and move tweens that run over game time, stepped by a
// hidden runner object, with setFrom, setEase and setOnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public enum LeanTweenType
{
    linear,
    easeOutQuart,
    easeInBack,
    easeInOutBack
}

/// <summary>
/// Starts tweens. Each one is stepped every frame by the "~LeanTween" runner, made when first needed.
/// </summary>
public class LeanTween
{
    private static LeanTweenRunner runner;

    /// <summary>Tweens the object's localScale to the given scale.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(new LTDescr(gameObject, to, time, () => t.localScale, v => t.localScale = v));
    }

    /// <summary>Tweens the alpha of the Image on the RectTransform's object.</summary>
    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Image image = rectTransform.GetComponent<Image>();
        return Add(new LTDescr(rectTransform, new Vector3(to, to, to), time,
            () => image ? new Vector3(image.color.a, 0, 0) : Vector3.zero,
            v =>
            {
                if (!image) return;
                Color c = image.color;
                c.a = v.x;
                image.color = c;
            }));
    }

    /// <summary>Tweens the RectTransform's anchoredPosition3D.</summary>
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(new LTDescr(rectTransform, to, time, () => rectTransform.anchoredPosition3D, v => rectTransform.anchoredPosition3D = v));
    }

    private static LTDescr Add(LTDescr tween)
    {
        if (!runner)
        {
            GameObject go = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        runner.tweens.Add(tween);
        return tween;
    }
}

/// <summary>
/// One tween: from its start value (or setFrom) to its end value, eased, then onComplete once.
/// </summary>
public class LTDescr
{
    private readonly Object target;
    private readonly Vector3 to;
    private readonly float time;
    private readonly Func<Vector3> get;
    private readonly Action<Vector3> set;
    private Vector3 from;
    private bool hasFrom;
    private float elapsed;
    private LeanTweenType ease = LeanTweenType.linear;
    private Action onComplete;

    /// <summary>Set once it has finished or its target is gone; the runner then drops it.</summary>
    internal bool done;

    internal LTDescr(Object target, Vector3 to, float time, Func<Vector3> get, Action<Vector3> set)
    {
        this.target = target;
        this.to = to;
        this.time = time;
        this.get = get;
        this.set = set;
    }

    public LTDescr setFrom(float value)
    {
        from = new Vector3(value, value, value);
        hasFrom = true;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    /// <summary>Advances by dt; at the end sets the final value, then calls onComplete once.</summary>
    internal void Step(float dt)
    {
        if (!target)
        {
            done = true;
            return;
        }
        if (!hasFrom)
        {
            from = get();
            hasFrom = true;
        }
        elapsed += dt;
        if (elapsed < time)
        {
            float e = Ease(ease, elapsed / time);
            set(from + (to - from) * e);
            return;
        }
        done = true;
        set(to);
        if (onComplete != null)
            onComplete();
    }

    private static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f, s2 = s * 1.525f;
        switch (type)
        {
            case LeanTweenType.easeOutQuart:
                return 1f - (float)Math.Pow(1f - t, 4);
            case LeanTweenType.easeInBack:
                return t * t * ((s + 1) * t - s);
            case LeanTweenType.easeInOutBack:
                if (t < 0.5f)
                    return (2 * t) * (2 * t) * ((s2 + 1) * 2 * t - s2) / 2;
                float u = 2 * t - 2;
                return (u * u * ((s2 + 1) * u + s2) + 2) / 2;
            default:
                return t;
        }
    }
}

/// <summary>The hidden object's behaviour that steps every running tween once a frame.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.done)
                tween.Step(Time.deltaTime);
        }
        tweens.RemoveAll(t => t.done);
    }
}
