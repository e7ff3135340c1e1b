// DECLARATION ONLY (issue 7 fills it).
public class DoubleNote : Note
{
    public void Use(int path, float delay) { }
}
