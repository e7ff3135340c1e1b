using UnityEngine;

// The keys, one a path. A press, release or drag on a key goes to the in-use note on that path
// nearest its perfect moment.
public class Piano : MonoBehaviour
{
    // Set by NoteEmitter.
    public static NoteEmitter noteEmitterInstance;

    public BroadcastCollider[] keys;

    void Awake()
    {
        foreach (BroadcastCollider key in keys)
        {
            key.Input += KeyInput;
            key.DragInput += KeyDrag;
        }
    }

    void KeyInput(InputPhase inputPhase, BroadcastCollider key)
    {
        int k = System.Array.IndexOf(keys, key);
        Note note = Nearest(k);
        if (note == null)
            return;
        if (inputPhase == InputPhase.InputBegan)
            note.Press(k);
        else
            note.Release(k);
    }

    void KeyDrag(Vector3 position, BroadcastCollider key)
    {
        Note note = Nearest(System.Array.IndexOf(keys, key));
        if (note != null)
            note.Drag(position);
    }

    Note Nearest(int key)
    {
        Note nearest = null;
        foreach (Note note in Resources.FindObjectsOfTypeAll(typeof(Note)))
        {
            if (note.InUse && note.Covers(key) && (nearest == null || note.Distance() < nearest.Distance()))
                nearest = note;
        }
        return nearest;
    }
}
