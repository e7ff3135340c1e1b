// Its path and the next one, pressed together.
public class DoubleNote : Note
{
    // A bit for each of its two keys held down.
    int down;

    public void Use(int path, float delay)
    {
        down = 0;
        keys = 2;
        Begin(path, delay);
    }

    public override void Press(int key)
    {
        down |= 1 << (key - path);
        if (down == 3)
            base.Press(key);
    }

    public override void Release(int key)
    {
        down &= ~(1 << (key - path));
    }
}
