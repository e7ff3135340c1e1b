using UnityEngine;

// A button worked by its BroadcastCollider: a touch pressed on it gives it focus and a pressed
// look, released a click, moved off it takes the focus back without a click.
[RequireComponent(typeof(BroadcastCollider))]
public class PushButton : BaseButton
{
    const float PressedScale = 0.9f;

    public BroadcastCollider bcoll;

    bool pressed;
    Vector3 normalScale;

    public override void Awake()
    {
        base.Awake();
        if (bcoll == null)
        {
            bcoll = GetComponent<BroadcastCollider>();
        }
        bcoll.Input += bcoll_Input;
    }

    void bcoll_Input(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        if (inputPhase == InputPhase.InputBegan)
        {
            OnFocus(true);
        }
        else if (pressed)
        {
            OnFocus(false);
            if (inputPhase == InputPhase.InputEnded)
            {
                OnClick(this);
            }
        }
    }

    protected override void OnFocus(bool on)
    {
        if (on && !pressed)
        {
            normalScale = transform.localScale;
            transform.localScale = normalScale * PressedScale;
        }
        else if (!on && pressed)
        {
            transform.localScale = normalScale;
        }
        pressed = on;
        base.OnFocus(on);
    }
}
