using UnityEngine;

// DECLARATION ONLY (issue 6 fills it).
public class Animate : MonoBehaviour
{
    public static Animate Instance { get { return null; } }
    public void StartKeyFrame(IAnimateKeyFrame keyFrame) { }
    public void StopKeyFrame(IAnimateKeyFrame keyFrame) { }
}

public interface IAnimateKeyFrame { }

public class SequenceKeyFrame : IAnimateKeyFrame { public SequenceKeyFrame(int id, params IAnimateKeyFrame[] children) { } }
public class SimultaneousKeyFrame : IAnimateKeyFrame { public SimultaneousKeyFrame(int id, params IAnimateKeyFrame[] children) { } }
public class NPScaleToLocalX : IAnimateKeyFrame { public NPScaleToLocalX(int id, Transform target, float to, float seconds, Ease ease) { } }
public class NPScaleToLocalY : IAnimateKeyFrame { public NPScaleToLocalY(int id, Transform target, float to, float seconds, Ease ease) { } }
public class ScaleToLocalX : IAnimateKeyFrame { public ScaleToLocalX(int id, Transform target, float to, float seconds, Ease ease) { } }
public class ScaleToLocalY : IAnimateKeyFrame { public ScaleToLocalY(int id, Transform target, float to, float seconds, Ease ease) { } }
public class DelayKeyframe : IAnimateKeyFrame { public DelayKeyframe(int id, float seconds) { } }
public class InvokeDelagate : IAnimateKeyFrame
{
    public delegate void Callback(int id, object param);
    public InvokeDelagate(int id, Callback callback, object param = null) { }
}
public class FadeKeyFrame : IAnimateKeyFrame { public FadeKeyFrame(int id, float alpha) { } }
public class PlayFinisherKeyFrame : IAnimateKeyFrame { }
