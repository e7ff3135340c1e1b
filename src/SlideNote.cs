/*
 * Hit only stores the judgement and the pointer position. A later Drag past that x in the note's
 * direction scores it with Catch and frees it, while a Release first calls Miss.
 */
using UnityEngine;

// Pressed, then dragged the way of its direction; let go before that, it is missed.
public class SlideNote : Note
{
    Enums.NoteSlideDirection direction;
    int judged;
    Vector3 start;

    public void Use(int path, Enums.NoteSlideDirection direction, float delay)
    {
        this.direction = direction;
        // -1 means not hit yet: Drag and Release ignore the note until Hit.
        judged = -1;
        Begin(path, delay);
    }

    protected override void Hit(int judgement)
    {
        judged = judgement;
        start = Input.mousePosition;
    }

    public override void Drag(Vector3 position)
    {
        if (judged >= 0 && (position.x - start.x) * (direction == Enums.NoteSlideDirection.Left ? -1 : 1) > 0)
        {
            Catch(judged);
            Free();
        }
    }

    public override void Release(int key)
    {
        if (judged >= 0)
            Miss();
    }
}
