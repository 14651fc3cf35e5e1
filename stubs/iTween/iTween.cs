// Stand-in for the iTween tweening library: MoveTo, MoveBy and PunchScale add a component that
// eases the target's transform over "time" seconds after "delay", then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        punch
    }

    enum Method
    {
        MoveTo,
        MoveBy,
        PunchScale
    }

    [NonSerialized]
    Method method;
    [NonSerialized]
    Vector3 amount;
    [NonSerialized]
    bool isLocal;
    [NonSerialized]
    float time, delay, elapsed;
    [NonSerialized]
    EaseType easeType;
    [NonSerialized]
    bool begun, replaced;
    [NonSerialized]
    Vector3 from, applied;

    /// <summary>Pairs of name and value, as the tween calls take them.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        // With an odd number of arguments, the last key is dropped here and the table is still
        // returned, unlike iTween, which logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves to "position" (local when "islocal"), eased.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Method.MoveTo, "position");
    }

    /// <summary>Moves by "amount" in the target's own space, eased.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Method.MoveBy, "amount");
    }

    /// <summary>Shakes the local scale by "amount", settling back to where it was.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Method.PunchScale, "amount");
    }

    static void Launch(GameObject target, Hashtable args, Method method, string vectorArg)
    {
        // Argument names are not case sensitive ("easeType" and "easetype" are the same).
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        // A new tween replaces one of the same kind still running on the target.
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.method == method && !running.replaced)
            {
                running.replaced = true;
                Destroy(running);
            }
        }
        // Only the vector, time, delay, islocal and easetype arguments are read. iTween's others,
        // such as "speed", the single-axis "x", "y" and "z", "looptype" and the "oncomplete"
        // callback, have no effect in this stub, whereas iTween honours them.
        iTween tween = target.AddComponent<iTween>();
        tween.method = method;
        // A Transform given as "position" fails this cast with an InvalidCastException, unlike
        // iTween, which accepts a Transform there and moves to its position.
        tween.amount = clean.ContainsKey(vectorArg) ? (Vector3)clean[vectorArg] : Vector3.zero;
        tween.time = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
        tween.delay = clean.ContainsKey("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
        tween.isLocal = clean.ContainsKey("islocal") && (bool)clean["islocal"];
        tween.easeType = method == Method.PunchScale ? EaseType.punch : EaseType.easeOutExpo;
        if (clean.ContainsKey("easetype") && method != Method.PunchScale)
        {
            object ease = clean["easetype"];
            tween.easeType = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : (EaseType)ease;
        }
    }

    void Update()
    {
        if (replaced)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            applied = Vector3.zero;
            if (method == Method.MoveTo)
            {
                from = isLocal ? transform.localPosition : transform.position;
            }
            else if (method == Method.PunchScale)
            {
                from = transform.localScale;
            }
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        float eased = t >= 1f && easeType != EaseType.punch ? 1f : Ease(easeType, t);
        switch (method)
        {
            case Method.MoveTo:
                Vector3 position = from + (amount - from) * eased;
                if (isLocal)
                {
                    transform.localPosition = position;
                }
                else
                {
                    transform.position = position;
                }
                break;
            case Method.MoveBy:
                Vector3 moved = amount * eased;
                transform.Translate(moved - applied, Space.Self);
                applied = moved;
                break;
            case Method.PunchScale:
                transform.localScale = from + amount * eased;
                break;
        }
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    /// <summary>The eased fraction (0 at the start, 1 at the end) of a linear fraction t.</summary>
    static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return t * (2f - t);
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * Mathf.Pow(1f - t, 3f);
            case EaseType.easeInQuart:
                return Mathf.Pow(t, 4f);
            case EaseType.easeOutQuart:
                return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInOutQuart:
                return t < 0.5f ? 8f * Mathf.Pow(t, 4f) : 1f - 8f * Mathf.Pow(1f - t, 4f);
            case EaseType.easeInQuint:
                return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint:
                return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint:
                return t < 0.5f ? 16f * Mathf.Pow(t, 5f) : 1f - 16f * Mathf.Pow(1f - t, 5f);
            case EaseType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine:
                return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo:
                return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
            case EaseType.easeInCirc:
                return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc:
                return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (1f + Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t))) / 2f;
            case EaseType.spring:
                // Overshoots the end and settles on it.
                return 1f - Mathf.Cos(2.5f * Mathf.PI * t) * (1f - t) * (1f - t);
            case EaseType.easeInBounce:
                return 1f - BounceOut(1f - t);
            case EaseType.easeOutBounce:
                return BounceOut(t);
            case EaseType.easeInOutBounce:
                return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
            case EaseType.easeInBack:
                return (back + 1f) * t * t * t - back * t * t;
            case EaseType.easeOutBack:
                return 1f + (back + 1f) * Mathf.Pow(t - 1f, 3f) + back * (t - 1f) * (t - 1f);
            case EaseType.easeInOutBack:
                const float s = back * 1.525f;
                return t < 0.5f
                    ? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
                    : ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f));
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                float wave = Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI / 4.5f));
                return t < 0.5f ? -Mathf.Pow(2f, 20f * t - 10f) * wave / 2f : Mathf.Pow(2f, 10f - 20f * t) * wave / 2f + 1f;
            case EaseType.punch:
                // A shake that dies away: 0 at both ends, so the value returns to where it began.
                if (t <= 0f || t >= 1f)
                {
                    return 0f;
                }
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin(2f * Mathf.PI * t / 0.3f);
        }
        return t;
    }

    static float BounceOut(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
        {
            return n * t * t;
        }
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
