// DECLARATION ONLY (issue 7 fills it).
public class ComboNote : Note
{
    public void Use(int path, float length, float delay) { }
}
