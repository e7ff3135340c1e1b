/*
 * Easing curves that move a float or a vector from a start value to an end value over a duration,
 * shaped by the chosen Ease.
 */
using UnityEngine;

public enum Ease { Linear, EaseOutElastic, EaseInBack, EaseOutBounce }

// Easing curves: from at t = 0 to "to" at t = duration.
public static class Equations
{
    public static float ChangeFloat(float t, float from, float to, float duration, Ease ease)
    {
        // Progress is clamped to 0..1, so times past the duration hold the end value, and a zero
        // or negative duration jumps straight to it. Example: t 0.25 of a 1 s duration, Linear,
        // from 2 to 6 gives 2 + 4 × 0.25 = 3.
        float p = duration > 0 ? Mathf.Clamp01(t / duration) : 1f;
        return from + (to - from) * Curve(p, ease);
    }

    /// <summary>
    /// Each axis is eased separately with the same progress.
    /// </summary>
    public static Vector3 ChangeVector(float t, Vector3 from, Vector3 to, float duration, Ease ease)
    {
        return new Vector3(
            ChangeFloat(t, from.x, to.x, duration, ease),
            ChangeFloat(t, from.y, to.y, duration, ease),
            ChangeFloat(t, from.z, to.z, duration, ease));
    }

    static float Curve(float p, Ease ease)
    {
        switch (ease)
        {
            case Ease.EaseOutElastic:
                // The two ends are returned unchanged, so the curve starts at exactly 0 and ends
                // at exactly 1. Between them it overshoots 1 and settles back.
                return p <= 0 || p >= 1 ? p : Mathf.Pow(2, -10 * p) * Mathf.Sin((p * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
            case Ease.EaseInBack:
                // Gives 0 at p = 0 and 1 at p = 1. For small p the value dips below 0, so the
                // motion pulls back before it moves forward.
                return 2.70158f * p * p * p - 1.70158f * p * p;
            case Ease.EaseOutBounce:
                // Four parabolic arcs, each one peaking lower than the last, end at 1 when p = 1.
                if (p < 1 / 2.75f) return 7.5625f * p * p;
                if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                p -= 2.625f / 2.75f;
                return 7.5625f * p * p + 0.984375f;
            default:
                return p;
        }
    }
}
