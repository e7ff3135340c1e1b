// DECLARATION ONLY (issue 7 fills it).
public class NormalNote : Note
{
    public void Use(int path, float delay) { }
}
