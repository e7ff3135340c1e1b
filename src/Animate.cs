/*
 * Animate is a lazily created singleton that keeps a list of running keyframes and steps each one
 * every Update, dropping it once Step returns true. Keyframes nest: a sequence steps its children
 * one after another, and a simultaneous one steps all of them. Timed keyframes start their clock
 * on their first Step, not when they are built. Callers build a tree and hand its root to
 * Instance.StartKeyFrame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs keyframes: each running one is stepped every frame until it is done.
public class Animate : MonoBehaviour
{
    static Animate instance;

    readonly List<IAnimateKeyFrame> running = new List<IAnimateKeyFrame>();

    public static Animate Instance
    {
        get
        {
            if (instance == null)
            {
                // Uses an existing Animate in the scene, or else creates one on a new object.
                instance = FindObjectOfType<Animate>() ?? new GameObject("Animate").AddComponent<Animate>();
            }
            return instance;
        }
    }

    public void StartKeyFrame(IAnimateKeyFrame keyFrame)
    {
        running.Add(keyFrame);
    }

    public void StopKeyFrame(IAnimateKeyFrame keyFrame)
    {
        running.Remove(keyFrame);
    }

    void Update()
    {
        // Iterating a snapshot lets a Step start or stop keyframes without changing the list
        // mid-loop. Keyframes added during the loop get their first step next frame.
        foreach (IAnimateKeyFrame keyFrame in running.ToArray())
        {
            if (keyFrame.Step())
            {
                running.Remove(keyFrame);
            }
        }
    }
}

public interface IAnimateKeyFrame
{
    // Advances the keyframe to now; true once it is done.
    bool Step();
}

public class SequenceKeyFrame : IAnimateKeyFrame
{
    readonly IAnimateKeyFrame[] children;
    int index;

    public SequenceKeyFrame(int id, params IAnimateKeyFrame[] children)
    {
        this.children = children;
    }

    public bool Step()
    {
        // Several children can finish within one Step: a callback that is done at once lets the
        // next child run in the same frame. An empty sequence is done on its first step.
        while (index < children.Length && children[index].Step())
        {
            index++;
        }
        return index == children.Length;
    }
}

public class SimultaneousKeyFrame : IAnimateKeyFrame
{
    readonly List<IAnimateKeyFrame> children;

    public SimultaneousKeyFrame(int id, params IAnimateKeyFrame[] children)
    {
        this.children = new List<IAnimateKeyFrame>(children);
    }

    public bool Step()
    {
        // Steps every unfinished child once per call and drops those that report done.
        children.RemoveAll(c => c.Step());
        return children.Count == 0;
    }
}

// A keyframe that lasts a given time from its first step, on scaled or unscaled time.
public abstract class TimedKeyFrame : IAnimateKeyFrame
{
    readonly float seconds;
    readonly bool unscaled;
    /// <summary>
    /// A negative start marks a keyframe that has not been stepped yet.
    /// </summary>
    float start = -1;

    protected TimedKeyFrame(float seconds, bool unscaled)
    {
        this.seconds = seconds;
        this.unscaled = unscaled;
    }

    protected virtual void Begin()
    {
    }

    // progress runs from 0 to 1.
    protected virtual void Apply(float progress)
    {
    }

    public bool Step()
    {
        float now = unscaled ? Time.realtimeSinceStartup : Time.time;
        if (start < 0)
        {
            start = now;
            Begin();
        }
        // Example: seconds = 2 and 1 s after the first step gives progress 0.5. A duration of zero
        // or less gives 1 at once, so the keyframe ends on its first step.
        float progress = seconds > 0 ? Mathf.Clamp01((now - start) / seconds) : 1f;
        Apply(progress);
        return progress >= 1f;
    }
}

// Scales one axis of a transform's local scale from where it is to a target, eased.
public abstract class ScaleAxisKeyFrame : TimedKeyFrame
{
    readonly Transform target;
    readonly bool yAxis;
    readonly float to;
    readonly Ease ease;
    float from;

    protected ScaleAxisKeyFrame(Transform target, bool yAxis, float to, float seconds, Ease ease, bool unscaled)
        : base(seconds, unscaled)
    {
        this.target = target;
        this.yAxis = yAxis;
        this.to = to;
        this.ease = ease;
    }

    protected override void Begin()
    {
        // The start value is read at the first step, so the ease begins from the scale at that
        // moment.
        from = yAxis ? target.localScale.y : target.localScale.x;
    }

    protected override void Apply(float progress)
    {
        Vector3 scale = target.localScale;
        float value = Equations.ChangeFloat(progress, from, to, 1f, ease);
        if (yAxis)
        {
            scale.y = value;
        }
        else
        {
            scale.x = value;
        }
        target.localScale = scale;
    }
}

public class NPScaleToLocalX : ScaleAxisKeyFrame
{
    /// <summary>
    /// The NP classes pass true for unscaled time, so they follow Time.realtimeSinceStartup, which
    /// a time scale of zero does not stop.
    /// </summary>
    public NPScaleToLocalX(int id, Transform target, float to, float seconds, Ease ease) : base(target, false, to, seconds, ease, true) { }
}

public class NPScaleToLocalY : ScaleAxisKeyFrame
{
    public NPScaleToLocalY(int id, Transform target, float to, float seconds, Ease ease) : base(target, true, to, seconds, ease, true) { }
}

public class ScaleToLocalX : ScaleAxisKeyFrame
{
    public ScaleToLocalX(int id, Transform target, float to, float seconds, Ease ease) : base(target, false, to, seconds, ease, false) { }
}

public class ScaleToLocalY : ScaleAxisKeyFrame
{
    public ScaleToLocalY(int id, Transform target, float to, float seconds, Ease ease) : base(target, true, to, seconds, ease, false) { }
}

public class DelayKeyframe : TimedKeyFrame
{
    /// <summary>
    /// Begin and Apply do nothing here; the keyframe only waits on scaled time.
    /// </summary>
    public DelayKeyframe(int id, float seconds) : base(seconds, false) { }
}

public class InvokeDelagate : IAnimateKeyFrame
{
    public delegate void Callback(int id, object param);

    readonly int id;
    readonly Callback callback;
    readonly object param;
    bool invoked;

    public InvokeDelagate(int id, Callback callback, object param = null)
    {
        this.id = id;
        this.callback = callback;
        this.param = param;
    }

    public bool Step()
    {
        // The callback runs once, and the keyframe is done on that same step.
        if (!invoked)
        {
            invoked = true;
            callback(id, param);
        }
        return true;
    }
}

// Takes ProgressManager's fade from where it is to an alpha.
public class FadeKeyFrame : TimedKeyFrame
{
    const float FadeSeconds = 0.5f;

    readonly float alpha;
    float from;

    public FadeKeyFrame(int id, float alpha) : base(FadeSeconds, false)
    {
        this.alpha = alpha;
    }

    protected override void Begin()
    {
        // The fade starts from ProgressManager's alpha at the first step.
        from = ProgressManager.Instance.FadeAlpha;
    }

    protected override void Apply(float progress)
    {
        ProgressManager.Instance.FadeAlpha = Mathf.Lerp(from, alpha, progress);
    }
}

// Plays the player's figure's attack; done when it has finished.
public class PlayFinisherKeyFrame : IAnimateKeyFrame
{
    bool started, finished;

    public bool Step()
    {
        if (!started)
        {
            started = true;
            // The coroutine runs on GameGUI's instance and plays figure1's attack.
            GameGUI.Instance.StartCoroutine(PlayAttack(GameGUI.Instance.figure1));
        }
        return finished;
    }

    IEnumerator PlayAttack(BaseFigure figure)
    {
        // finished is set only after the figure's ReleaseAttack coroutine completes.
        yield return figure.StartCoroutine(figure.ReleaseAttack());
        finished = true;
    }
}
