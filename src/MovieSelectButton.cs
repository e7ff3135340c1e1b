/*
 * Animates a movie button's frame sprites between a black normal color and an amber selected
 * color, driven by touch phases from a BroadcastCollider and advanced each frame in Update.
 * bcoll_Input only changes State and stamps pushTime. The Update* methods measure the time since
 * pushTime, turn it into normalizedPress, and tint every frame renderer. A press that is released
 * becomes a click: the frame fades in, fades back out, and OnClick fires once when it returns to
 * Normal. A drag reported by MovieSlider through OnButtonMoved cancels the press by switching to
 * the fade-out state.
 */
using UnityEngine;

public class MovieSelectButton : BaseButton, IButtonNotification 
{
    /// <summary>
    /// States of the press animation. Update only animates the four transitional states; Normal and
    /// Selected keep whatever color was last written.
    /// </summary>
    public enum MovieButtonState
    {
        Disabled,
        Normal,
        SelectedIn,
        SelectedOut,
        Selected,
        ClickToSelected,
        ClickToNormal
    }

    public BroadcastCollider bcoll;
    public SpriteRenderer[] frameRenderers;
    public Renderer movieIconRenderer;
    protected MovieButtonState State;
    /// <summary>
    /// Seconds the fade-in waits after InputBegan before tinting starts. The fade-out states do not
    /// use this delay.
    /// </summary>
    private static float DELAY_TIME = 0.1f;
    /// <summary>
    /// Fade duration of about 0.1667 s: normalizedPress reaches 1 after this many seconds of
    /// fading.
    /// </summary>
    private static float FADE_TIME = 0.66666666666f / 4f;


    protected bool beganSend;
    protected bool waiting;

    protected Color normalColor = new Color(0, 0, 0, 1);
    protected Color selectedColor = new Color(1f, 0.78f, 0f, 1);


    /// <summary>
    /// Fade progress. Color.Lerp clamps it, so a value above 1 on the last frame still gives the
    /// end color.
    /// </summary>
    protected float normalizedPress = 0f;
    protected bool clicked;
    /// <summary>
    /// Time.time from which the current fade is timed; it stays -1 until the first press.
    /// </summary>
    protected float pushTime = -1;

    public override void Awake()
    {
        base.Awake();
        State = MovieButtonState.Normal;
        bcoll.Input += bcoll_Input;
        // Lets MovieSlider fetch this button from the collider as an IButtonNotification while a
        // drag is in progress.
        bcoll.userData = this;
    }

    public override void EnableButton(bool state)
    {
        base.EnableButton(state);
        // Hiding the icon and disabling the collider together keeps a disabled button from being
        // shown or receiving input.
        movieIconRenderer.gameObject.SetActive(state);
        bcoll.collider.enabled = state;
    }

    private void bcoll_Input(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        switch (inputPhase)
        {
            case InputPhase.InputBegan:
                // Presses are accepted only from Normal, so a press during any running animation
                // is ignored.
                if (State == MovieButtonState.Normal)
                {
                    clicked = false;
                    pushTime = Time.time;
                    normalizedPress = 0f;
                    State = MovieButtonState.SelectedIn;
                }
                break;
            case InputPhase.InputEnded:
                    // A release after the fade-in has finished starts the fade back at once. A
                    // release while still fading in lets the fade-in complete first.
                    if (State == MovieButtonState.Selected)
                    {
                        clicked = true;
                        pushTime = Time.time;
                        State = MovieButtonState.ClickToNormal;
                    }
                    else if (State == MovieButtonState.SelectedIn)
                    {
                        clicked = true;
                        // pushTime is kept from InputBegan, so the fade-in continues where it was
                        // instead of restarting.
                        State = MovieButtonState.ClickToSelected;
                    }
                break;
            case InputPhase.InputFocusOff:
                    // Losing focus while tinted or tinting fades the frame back without a click.
                    if(State == MovieButtonState.Selected || State == MovieButtonState.SelectedIn) // was selected
                    {
                        clicked = false;
                        pushTime = Time.time;
                        State = MovieButtonState.SelectedOut;
                    }
                break;
        }
    }


    protected override void Update()
    {
        base.Update();
        switch(State) {
            case MovieButtonState.SelectedIn:
                UpdateSelectedIn();
                break;
            case MovieButtonState.SelectedOut:
                UpdateSelectedOut();
                break;
            case MovieButtonState.ClickToNormal:
                UpdateClickToNormal();
                break;
            case MovieButtonState.ClickToSelected:
                UpdateClickToSelected();
                break;
        }
    }

    private void UpdateSelectedIn()
    {
        float tmpTime = Time.time-pushTime;
        if(tmpTime > DELAY_TIME) 
        {
            // Example: 0.1833 s after the press, (0.1833 - 0.1) / 0.1667 gives 0.5, a color
            // halfway to selected.
            normalizedPress = (tmpTime-DELAY_TIME)/FADE_TIME;
            if(normalizedPress >= 1f)
            {
                State = MovieButtonState.Selected;
                tmpTime = 1.0f;   
            }

            for(int i = 0; i < frameRenderers.Length; i++)
            {
                frameRenderers[i].color = Color.Lerp(normalColor, selectedColor, normalizedPress);
            }
        }
    }

    private void UpdateClickToSelected()
    {
        float tmpTime = Time.time-pushTime;
        if(State == MovieButtonState.ClickToSelected)
        {
            if(tmpTime > DELAY_TIME) 
            {
                normalizedPress = (tmpTime-DELAY_TIME)/FADE_TIME;
                if(normalizedPress >= 1)
                {
                    // Resetting pushTime here makes the following fade-out start from the full
                    // selected color.
                    pushTime = Time.time;
                    State = MovieButtonState.ClickToNormal;
                    tmpTime = 1.0f;
                }

                for(int i = 0; i < frameRenderers.Length; i++)
                {
                    frameRenderers[i].color = Color.Lerp(normalColor, selectedColor, normalizedPress);
                }
            }
        }
    }

    private void UpdateSelectedOut()
    {
        float tmpTime = Time.time-pushTime;
        if(State == MovieButtonState.SelectedOut) 
        {
            // No delay in this state: the fade-out starts at once from pushTime.
            normalizedPress = tmpTime/FADE_TIME;
            if(normalizedPress >= 1)
            {
                State = MovieButtonState.Normal;
                tmpTime = 1.0f;
            }

            for(int i = 0; i < frameRenderers.Length; i++)
            {
                frameRenderers[i].color = Color.Lerp(selectedColor, normalColor, normalizedPress);
            }
        }
    }

    private void UpdateClickToNormal()
    {
        float tmpTime = Time.time-pushTime;
        if(State == MovieButtonState.ClickToNormal)
        {
            normalizedPress = tmpTime/FADE_TIME;
            if(normalizedPress >= 1)
            {
                State = MovieButtonState.Normal;
                tmpTime = 1.0f;
            }

            for(int i = 0; i < frameRenderers.Length; i++)
            {
                frameRenderers[i].color = Color.Lerp(selectedColor, normalColor, normalizedPress);
            }
        }

        // State can be Normal here only on the frame the fade-out completed, since this method
        // runs only while in ClickToNormal, so OnClick fires once per click.
        if(State == MovieButtonState.Normal)
        {
            OnClick(this);
        }
    }

    public void OnButtonMoved(float delta)
    {
        switch(State) {
            case MovieButtonState.SelectedIn:
                // Backdates pushTime so the fade-out starts at 1 - normalizedPress, which is the
                // color already shown. Example: at 0.3 of the fade-in, the fade-out begins at 0.7
                // instead of jumping to full selected.
                pushTime = Time.time - (1f - normalizedPress)*FADE_TIME;
                State = MovieButtonState.SelectedOut;
                break;
            case MovieButtonState.Selected:
                // A fully selected frame fades out from the selected color.
                pushTime = Time.time;
                State = MovieButtonState.SelectedOut;
                break;
        }
    }
}
