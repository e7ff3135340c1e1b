// Pressed, then held for its length; let go early, the rest is missed.
public class LongNote : Note
{
    float length;

    public void Use(int path, float length, float delay)
    {
        this.length = length;
        Begin(path, delay);
    }

    protected override void Hit(int judgement)
    {
        if (!caught)
        {
            Catch(judgement);
            span = length;
        }
    }

    public override void Release(int key)
    {
        if (!caught)
            return;
        if (time < PerfectTime + span)
            Miss();
        else
            Free();
    }
}
