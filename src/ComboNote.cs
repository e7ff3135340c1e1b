// Every press on its key while it lasts scores.
public class ComboNote : Note
{
    public void Use(int path, float length, float delay)
    {
        Begin(path, delay);
        span = length;
    }

    protected override void Hit(int judgement)
    {
        Catch(judgement);
    }
}
