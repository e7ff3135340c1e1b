/*
 * Keeps one input-blocking flag on a single scene object, which Instance finds or creates on first
 * use; IsDisabled reads the flag and EnableInput clears it.
 */
using UnityEngine;

// The scene's input gate: BroadcastCollider ignores touches while it is disabled.
public class TraceCollider : MonoBehaviour
{
    static TraceCollider instance;

    bool inputDisabled;

    public static TraceCollider Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TraceCollider>() ?? new GameObject("TraceCollider").AddComponent<TraceCollider>();
            }
            return instance;
        }
    }

    public bool IsDisabled()
    {
        return inputDisabled;
    }

    public void EnableInput()
    {
        inputDisabled = false;
    }
}
