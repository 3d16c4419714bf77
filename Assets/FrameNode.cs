using System.Collections;
using CalsaLio;
using UnityEngine;

/// <summary>
/// A note of one lane. Y is its distance from the lane's end (the hit line) toward its begin.
/// </summary>
public class FrameNode : MonoBehaviour, IGPoolSpawn
{
    public FreqBand Freqency;

    public int Index { get; private set; }
    public float Y { get; private set; }

    private Vector3 _begin;
    private Vector3 _end;

    public void Setup(int frame, Vector3 begin, Vector3 end)
    {
        Index = frame;
        _begin = begin;
        _end = end;
        Y = Vector3.Distance(begin, end);
        transform.position = begin;
    }

    public void UpdatePosition(float y)
    {
        Y = y;
        transform.position = _end + (_begin - _end).normalized * y;
    }

    /// <summary>
    /// Back to the pool at once when second is 0 or less, else after that many seconds.
    /// </summary>
    public void RecycleInSecond(float second)
    {
        if (second <= 0)
        {
            ObjectPoolExt.Recycle(this);
        }
        else if (gameObject.activeInHierarchy)
        {
            StartCoroutine(RecycleLater(second));
        }
    }

    private IEnumerator RecycleLater(float second)
    {
        yield return new WaitForSeconds(second);
        ObjectPoolExt.Recycle(this);
    }

    public void OnSpawn()
    {
        Index = 0;
        Y = float.MaxValue;
    }

    /// <summary>
    /// A recycled node may stay listed until the controller's next update: out of every zone, it
    /// can neither be hit again nor time out.
    /// </summary>
    public void OnDespawn()
    {
        StopAllCoroutines();
        Y = float.MaxValue;
    }
}
