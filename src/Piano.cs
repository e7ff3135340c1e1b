using UnityEngine;

// DECLARATION ONLY (issue 7 fills it).
public class Piano : MonoBehaviour
{
    public static NoteEmitter noteEmitterInstance;
}
