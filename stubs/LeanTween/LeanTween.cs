// Stand-in for the LeanTween tweening library: tweens of position, scale, z rotation and plain values, advanced by the host on unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuint, easeOutBack, easeOutElastic, easeInElastic }

public class LTDescr
{
    internal GameObject target;     // null for value tweens without an object
    internal bool hasTarget;
    internal float time, delay, elapsed;
    internal bool started, paused, pingPong, removed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool isValue;          // value tweens: from is given, onUpdate gets the value
    internal Func<Vector3> getFrom; // other tweens: from is read when the tween starts
    internal Vector3 from, to;
    internal Action<Vector3> apply;
    internal Action onStart, onComplete;
    internal Action<float> onUpdate;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; return this; }
    /// <summary>
    /// The flag is ignored in this stub, unlike LeanTween, where it decides whether the tween also
    /// applies to the object's children.
    /// </summary>
    public LTDescr setRecursive(bool recursive) { return this; }

    // Sets the value at ratio r (0..1, before easing) and reports it.
    internal void Set(float r, bool exact)
    {
        float e = exact ? r : Ease(ease, r);
        Vector3 v = exact && r >= 1f ? to : new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        if (apply != null) apply(v);
        if (onUpdate != null) onUpdate(isValue ? v.x : e);
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        const float back = 1.70158f;
        const float period = 2f * Mathf.PI / 3f;
        switch (type)
        {
            case LeanTweenType.easeOutQuint:
                return 1f - Mathf.Pow(1f - t, 5f);
            case LeanTweenType.easeOutBack:
                return 1f + (back + 1f) * Mathf.Pow(t - 1f, 3f) + back * Mathf.Pow(t - 1f, 2f);
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * period) + 1f;
            case LeanTweenType.easeInElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * period);
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject go, float time, Func<Vector3> getFrom, Vector3 to, Action<Vector3> apply)
    {
        var d = new LTDescr { target = go, hasTarget = go is object, time = time, getFrom = getFrom, to = to, apply = apply };
        tweens.Add(d);
        return d;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.position, to, v => go.transform.position = v);
    }

    public static LTDescr move(GameObject go, Vector2 to, float time)
    {
        return Add(go, time, () => go.transform.position, new Vector3(to.x, to.y, 0f),
            v => go.transform.position = new Vector3(v.x, v.y, go.transform.position.z));
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        return Add(rt.gameObject, time, () => (Vector3)rt.anchoredPosition, to, v => rt.anchoredPosition = new Vector2(v.x, v.y));
    }

    public static LTDescr move(RectTransform rt, Vector2 to, float time)
    {
        return move(rt, new Vector3(to.x, to.y, 0f), time);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.localScale, to, v => go.transform.localScale = v);
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        return Add(go, time, () => new Vector3(go.transform.localScale.y, 0f, 0f), new Vector3(to, 0f, 0f), v =>
        {
            Vector3 s = go.transform.localScale;
            go.transform.localScale = new Vector3(s.x, v.x, s.z);
        });
    }

    // Interpolates the z angle itself, taking the shorter way round from the current angle.
    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            float from = go.transform.localEulerAngles.z;
            while (from - to > 180f) from -= 360f;
            while (to - from > 180f) from += 360f;
            return new Vector3(from, 0f, 0f);
        }, new Vector3(to, 0f, 0f), v =>
        {
            Vector3 e = go.transform.localEulerAngles;
            go.transform.localEulerAngles = new Vector3(e.x, e.y, v.x);
        });
    }

    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        var d = Add(go, time, null, new Vector3(to, 0f, 0f), null);
        d.isValue = true;
        d.from = new Vector3(from, 0f, 0f);
        return d;
    }

    public static LTDescr value(float from, float to, float time)
    {
        return value(null, from, to, time);
    }

    public static void cancel(GameObject go)
    {
        foreach (var d in tweens)
            if (d.hasTarget && ReferenceEquals(d.target, go)) d.removed = true;
        tweens.RemoveAll(d => d.removed);
    }

    public static void cancel(RectTransform rt)
    {
        cancel(rt.gameObject);
    }

    public static void pause(GameObject go)
    {
        foreach (var d in tweens)
            if (d.hasTarget && ReferenceEquals(d.target, go)) d.paused = true;
    }

    public static void resume(GameObject go)
    {
        foreach (var d in tweens)
            if (d.hasTarget && ReferenceEquals(d.target, go)) d.paused = false;
    }

    // Called by the host once a frame. Tweens started by callbacks begin advancing on the next call.
    public static void Update(float unscaledDeltaTime)
    {
        // Every tween advances on unscaled time here, so Time.timeScale never slows or stops it;
        // in LeanTween tweens follow scaled time unless they are told to ignore the time scale.
        foreach (var d in tweens.ToArray())
        {
            // A callback that throws is reported like a failing script and the other tweens go on.
            try { Step(d, unscaledDeltaTime); }
            catch (Exception e) { Host.Errors.Add(e); Console.Error.WriteLine(e); }
        }
    }

    static void Step(LTDescr d, float dt)
    {
        if (d.removed || d.paused) return;
        if (d.hasTarget && d.target == null) { Remove(d); return; } // object destroyed
        d.elapsed += dt;
        if (!d.started)
        {
            if (d.elapsed < d.delay) return;
            d.elapsed -= d.delay;
            d.started = true;
            if (d.getFrom != null) d.from = d.getFrom();
            if (d.onStart != null) d.onStart();
            if (d.removed) return;
        }
        if (d.pingPong)
        {
            if (d.time <= 0f) { d.Set(1f, false); return; }
            d.elapsed %= 2f * d.time;
            float p = d.elapsed / d.time;
            d.Set(p <= 1f ? p : 2f - p, false);
        }
        else if (d.time > 0f && d.elapsed < d.time)
        {
            d.Set(d.elapsed / d.time, false);
        }
        else
        {
            d.Set(1f, true);
            if (d.removed) return;
            Remove(d);
            if (d.onComplete != null) d.onComplete();
        }
    }

    static void Remove(LTDescr d)
    {
        d.removed = true;
        tweens.Remove(d);
    }

    public static void Reset()
    {
        foreach (var d in tweens) d.removed = true;
        tweens.Clear();
    }
}
