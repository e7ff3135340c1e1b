using UnityEngine;

// DECLARATION ONLY (issue 5 fills it).
public class BaseButton : MonoBehaviour
{
    public delegate void ButtonEventHandler(BaseButton source);

    public event ButtonEventHandler Click;
    public event ButtonEventHandler FocusOn;
    public event ButtonEventHandler FocusOff;

    // The handler set in the scene: a method name, called on handlerObject by SendMessage.
    public GameObject handlerObject;
    public string handlerName;

    public virtual void Awake() { }
    protected virtual void Update() { }
    public virtual void OnClick(BaseButton source) { }
    public virtual void EnableButton(bool state) { }
    public void SimClick() { }
    public void SimFocusOn() { }
    public void SimFocusOff() { }
}
