using UnityEngine;

// DECLARATION ONLY (issue 7 fills it).
public class Note : MonoBehaviour
{
    public bool InUse;
}
