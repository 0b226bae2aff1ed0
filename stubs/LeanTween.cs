// Stand-in for LeanTween, the tweening library for the game engine: linear tweens over scaled time that the
// engine advances once a frame. Written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(new LTDescr(gameObject, time, p => callOnUpdate(Mathf.Lerp(from, to, p))));
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        float from = 0f;
        var tween = new LTDescr(gameObject, time, p =>
        {
            Vector3 position = gameObject.transform.position;
            position.x = Mathf.Lerp(from, to, p);
            gameObject.transform.position = position;
        });
        tween.onStart = () => from = gameObject.transform.position.x;
        return Add(tween);
    }

    /// <summary>
    /// Tweens in this stub move only when this is called with a delta, whereas real LeanTween
    /// advances them from its own per-frame update.
    /// </summary>
    internal static void Tick(float scaledDeltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (tween.gameObject == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (tween.onStart != null)
            {
                tween.onStart();
                tween.onStart = null;
            }
            tween.elapsed += scaledDeltaTime;
            float p = tween.time > 0f ? tween.elapsed / tween.time : 1f;
            if (p < 1f)
            {
                tween.apply(p);
                continue;
            }
            tween.apply(1f);
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }

    internal static void Clear()
    {
        tweens.Clear();
    }

    private static LTDescr Add(LTDescr tween)
    {
        tweens.Add(tween);
        return tween;
    }
}

public class LTDescr
{
    internal readonly GameObject gameObject;
    internal readonly float time;
    internal readonly Action<float> apply;
    internal Action onStart;
    internal Action onComplete;
    internal float elapsed;

    internal LTDescr(GameObject gameObject, float time, Action<float> apply)
    {
        this.gameObject = gameObject;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}
