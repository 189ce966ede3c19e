using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Project-wide helpers: null-safe callbacks, number clamping and rolls, localisation with a
/// fallback, Animator clip queries and removal of child objects.
/// </summary>
public static class SybevikExtensions
{
    public static void SafeInvoke(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
        {
            action(arg1, arg2);
        }
    }

    public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
    {
        if (action != null)
        {
            action(arg1, arg2, arg3);
        }
    }

    public static float CapNumber(this float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// Cuts the value to the given number of decimals without rounding: 0.4625 with 2 gives 0.46.
    /// </summary>
    public static float Truncate(this float value, int digits)
    {
        decimal factor = (decimal)Math.Pow(10, digits);
        return (float)(Math.Truncate((decimal)value * factor) / factor);
    }

    /// <summary>
    /// Rolls a percentage from 0 to 100: true with that chance, so 0 never passes and 100 always does.
    /// </summary>
    public static bool SuccessCheck(this int percentage)
    {
        return UnityEngine.Random.Range(0, 100) < percentage;
    }

    /// <summary>
    /// Translates a term, falling back to the receiver when there is no translation. Without a term
    /// the receiver is both term and fallback; with one, the receiver is only the fallback.
    /// </summary>
    public static string GetLocalizedFieldOrDefault(this string defaultValue, string term = null)
    {
        string key = term ?? defaultValue;
        if (string.IsNullOrEmpty(key))
        {
            return defaultValue;
        }

        string translation = ScriptLocalization.Get(key);
        return string.IsNullOrEmpty(translation) ? defaultValue : translation;
    }

    /// <summary>
    /// Whether the Animator's controller holds a clip with that name.
    /// </summary>
    public static bool ClipExist(this Animator animator, string clipName)
    {
        return FindClip(animator, clipName) != null;
    }

    /// <summary>
    /// Length in seconds of the named clip in the Animator's controller, 0 when there is none.
    /// </summary>
    public static float GetClipDuration(this Animator animator, string clipName)
    {
        AnimationClip clip = FindClip(animator, clipName);
        return clip != null ? clip.length : 0f;
    }

    private static AnimationClip FindClip(Animator animator, string clipName)
    {
        if (animator.runtimeAnimatorController == null)
        {
            return null;
        }

        foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == clipName)
            {
                return clip;
            }
        }
        return null;
    }

    /// <summary>
    /// Depth-first search of the children (not the transform itself) for a component of type T.
    /// </summary>
    public static T FindChildComponentRecursive<T>(this Transform transform) where T : Component
    {
        foreach (Transform child in transform)
        {
            T component = child.GetComponent<T>();
            if (component != null)
            {
                return component;
            }

            component = child.FindChildComponentRecursive<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// Destroys every child object; like Object.Destroy, they go at the end of the frame.
    /// </summary>
    public static void DestroyAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroys every child object except the given one, e.g. the hidden template of a list.
    /// </summary>
    public static void ClearChildren(this Transform transform, GameObject except)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child != except)
            {
                UnityEngine.Object.Destroy(child);
            }
        }
    }
}
