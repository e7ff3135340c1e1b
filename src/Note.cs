using UnityEngine;

// A pooled note. Use takes it from the pool: it runs down its path so that it reaches the path's
// perfect marker noteBezierTime seconds after its chart time, then goes on to endPath. Caught or
// missed, it goes back to the pool (inactive, not in use). Piano hands it the presses on its key.
public class Note : MonoBehaviour
{
    // Seconds off the perfect moment for a perfect, excellent, good and bad press (NoteEmitter: good
    // 0.05 s off, bad 0.1 s off); a note still uncaught past the last window is missed.
    static readonly float[] windows = { 0.025f, 0.05f, 0.1f, 0.15f };
    static readonly int[] points = { 100, 70, 40, 10 };

    public bool InUse;

    protected int path = -1, keys = 1;
    // Seconds since the chart time, and how long the perfect moment lasts (combo, held long note).
    protected float time, span;
    protected bool caught;

    protected float PerfectTime
    {
        get { return Piano.noteEmitterInstance.noteBezierTime; }
    }

    // The delay is time already gone since the chart time.
    protected void Begin(int path, float delay)
    {
        this.path = path;
        time = delay;
        span = 0;
        caught = false;
        InUse = true;
        gameObject.SetActive(true);
        Move();
    }

    protected virtual void Update()
    {
        time += Time.deltaTime;
        Move();
        if (time > PerfectTime + span + windows[windows.Length - 1])
        {
            if (caught)
                Free();
            else
                Miss();
        }
    }

    // Along the bezier curve of the path's points to the perfect marker, then on to endPath.
    void Move()
    {
        NotePath p = Piano.noteEmitterInstance.notePaths[path];
        if (time < PerfectTime)
        {
            Vector3[] v = new Vector3[p.bezierPathPoints.Length + 1];
            for (int i = 0; i < v.Length - 1; i++)
                v[i] = p.bezierPathPoints[i].position;
            v[v.Length - 1] = p.perfect.position;
            for (int n = v.Length - 1; n > 0; n--)
                for (int i = 0; i < n; i++)
                    v[i] = Vector3.Lerp(v[i], v[i + 1], time / PerfectTime);
            transform.position = v[0];
        }
        else
        {
            transform.position = Vector3.Lerp(p.perfect.position, p.endPath.position, (time - PerfectTime) / (span + windows[windows.Length - 1]));
        }
    }

    public bool Covers(int key)
    {
        return key >= path && key < path + keys;
    }

    // Seconds off the perfect moment.
    public float Distance()
    {
        float d = time - PerfectTime;
        return d < 0 ? -d : Mathf.Max(0, d - span);
    }

    public virtual void Press(int key)
    {
        float d = Distance();
        for (int j = 0; j < windows.Length; j++)
        {
            if (d < windows[j])
            {
                Hit(j);
                return;
            }
        }
    }

    public virtual void Release(int key)
    {
    }

    public virtual void Drag(Vector3 position)
    {
    }

    // A press in a window: 0 perfect, 1 excellent, 2 good, 3 bad.
    protected virtual void Hit(int judgement)
    {
        Catch(judgement);
        Free();
    }

    protected void Catch(int judgement)
    {
        GameGUI gui = GameGUI.Instance;
        int score = points[judgement] * gui.multiplierValue;
        ScoreEmitter.Instance.IncreaseTotalScore(score);
        gui.IncreaseCaughtNoteAmount();
        gui.AnyNoteCatched();
        gui.IncreaseQueueNoteCount();
        gui.addToCombo();
        if (judgement == 0)
        {
            gui.IncreasePerfectNoteCount();
            gui.ReleasePerfectBonusScore(score);
        }
        else
        {
            gui.ResetAllPerfect();
        }
        if (judgement == 1)
            gui.ReleaseExcellentBonusScore(score);
        caught = true;
    }

    protected void Miss()
    {
        GameGUI.Instance.ResetMultiplier();
        GameGUI.Instance.ResetAllPerfect();
        Free();
    }

    protected void Free()
    {
        InUse = false;
        gameObject.SetActive(false);
    }
}
