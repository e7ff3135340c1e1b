using UnityEngine;

// A button: raises Click and calls the handler set in the scene (a method name, sent to
// handlerObject), and raises FocusOn / FocusOff while it is pressed.
public class BaseButton : MonoBehaviour
{
    public delegate void ButtonEventHandler(BaseButton source);

    public event ButtonEventHandler Click;
    public event ButtonEventHandler FocusOn;
    public event ButtonEventHandler FocusOff;

    // The handler set in the scene: a method name, called on handlerObject by SendMessage.
    public GameObject handlerObject;
    public string handlerName;

    public virtual void Awake()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void OnClick(BaseButton source)
    {
        if (Click != null)
        {
            Click(source);
        }
        if (handlerObject != null)
        {
            handlerObject.SendMessage(handlerName);
        }
    }

    protected virtual void OnFocus(bool on)
    {
        ButtonEventHandler handler = on ? FocusOn : FocusOff;
        if (handler != null)
        {
            handler(this);
        }
    }

    public virtual void EnableButton(bool state)
    {
    }

    public void SimClick()
    {
        OnClick(this);
    }

    public void SimFocusOn()
    {
        OnFocus(true);
    }

    public void SimFocusOff()
    {
        OnFocus(false);
    }
}
