using UnityEngine;

// Turns the engine's touch messages on its object into Input and DragInput events. Touches are
// ignored while its collider is disabled or the scene's input gate (TraceCollider) is closed.
[RequireComponent(typeof(Collider))]
public class BroadcastCollider : MonoBehaviour
{
    public delegate void InputEventHandler(InputPhase inputPhase, BroadcastCollider broadcastCollider);
    public delegate void DragInputEventHandler(Vector3 position, BroadcastCollider broadcastCollider);

    public event InputEventHandler Input;
    public event DragInputEventHandler DragInput;

    public object userData;

    public T GetUserData<T>() where T : class
    {
        return userData as T;
    }

    bool Accepting
    {
        get { return collider.enabled && !TraceCollider.Instance.IsDisabled(); }
    }

    void Raise(InputPhase phase)
    {
        if (Accepting && Input != null)
        {
            Input(phase, this);
        }
    }

    void OnMouseDown()
    {
        Raise(InputPhase.InputBegan);
    }

    void OnMouseUp()
    {
        Raise(InputPhase.InputEnded);
    }

    void OnMouseExit()
    {
        Raise(InputPhase.InputFocusOff);
    }

    void OnMouseDrag()
    {
        if (Accepting && DragInput != null)
        {
            DragInput(UnityEngine.Input.mousePosition, this);
        }
    }
}
