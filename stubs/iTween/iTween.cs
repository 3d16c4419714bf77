// Stand-in for the iTween asset: ValueTo (an int or float from "from" to "to" over "time" seconds, eased,
// reported by SendMessage to "onupdate" each frame and "oncomplete" at the end) and Hash.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running ValueTo, as a component on its target; it removes itself when done.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo
    }

    private Hashtable args;
    private float elapsed;
    private bool finished;

    /// <summary>Pairs of key and value into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Keys: from, to (int or float), time, easetype, onupdate, oncomplete (method names on target).</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>().args = args;
    }

    void Update()
    {
        if (finished || args == null)
            return;
        elapsed += Time.deltaTime;
        float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        EaseType ease = args["easetype"] is EaseType e ? e : EaseType.linear;
        float k = ease == EaseType.easeOutExpo ? (t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t)) : t;
        object from = args["from"], to = args["to"];
        float value = Convert.ToSingle(from) + (Convert.ToSingle(to) - Convert.ToSingle(from)) * k;
        if (args["onupdate"] is string onUpdate)
        {
            if (from is int)
                gameObject.SendMessage(onUpdate, t >= 1f ? (int)to : Mathf.RoundToInt(value));
            else
                gameObject.SendMessage(onUpdate, t >= 1f ? Convert.ToSingle(to) : value);
        }
        if (t < 1f)
            return;
        finished = true;
        if (args["oncomplete"] is string onComplete)
            gameObject.SendMessage(onComplete);
        Destroy(this);
    }
}
