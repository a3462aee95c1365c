// Stand-in for the LeanTween tween plug-in (no registry serves it): move, moveX, moveY, rotate,
// scale and alpha, stepped each frame over the engine's simulated time to their end value with the
// ease types the scripts name, then calling the setOnComplete action.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four ease types exist here, while LeanTween's own enum has many more, so a script naming
/// any other type does not compile against this stub.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInQuart,
    easeOutQuart,
    easeInCubic
}

public class LTDescr
{
    internal UnityEngine.Object target;
    internal float time;
    internal float elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuart: return t * t * t * t;
            case LeanTweenType.easeOutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            default: return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    static LTDescr Add(UnityEngine.Object target, float time, Action<float> apply)
    {
        if (runner == null)
        {
            tweens.Clear();
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.position;
        return Add(gameObject, time, k => t.position = Vector3.Lerp(from, to, k));
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.position.y;
        return Add(gameObject, time, k => t.position = new Vector3(t.position.x, from + (to - from) * k, t.position.z));
    }

    public static LTDescr moveX(RectTransform rect, float to, float time)
    {
        float from = rect.anchoredPosition.x;
        return Add(rect, time, k => rect.anchoredPosition = new Vector2(from + (to - from) * k, rect.anchoredPosition.y));
    }

    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        float from = rect.anchoredPosition.y;
        return Add(rect, time, k => rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, from + (to - from) * k));
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Quaternion from = t.rotation, end = Quaternion.Euler(to);
        return Add(gameObject, time, k => t.rotation = Quaternion.Lerp(from, end, k));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localScale;
        return Add(gameObject, time, k => t.localScale = Vector3.Lerp(from, to, k));
    }

    /// <summary>Fades the colour of the object's renderer.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        if (renderer == null)
            return Add(gameObject, time, k => { });
        float from = renderer.material.color.a;
        return Add(gameObject, time, k =>
        {
            Color c = renderer.material.color;
            renderer.material.color = new Color(c.r, c.g, c.b, from + (to - from) * k);
        });
    }

    /// <summary>A tween whose object is gone is dropped without calling back.</summary>
    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float k = tween.time <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.time);
            tween.apply(tween.Eased(k));
            if (k >= 1)
            {
                tweens.Remove(tween);
                if (tween.onComplete != null)
                    tween.onComplete();
            }
        }
    }
}
