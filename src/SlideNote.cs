// DECLARATION ONLY (issue 7 fills it).
public class SlideNote : Note
{
    public void Use(int path, Enums.NoteSlideDirection direction, float delay) { }
}
