// One press.
public class NormalNote : Note
{
    /// <summary>
    /// Keeps the base Hit: one press in a window scores and frees it.
    /// </summary>
    public void Use(int path, float delay)
    {
        Begin(path, delay);
    }
}
