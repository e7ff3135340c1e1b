/*
 * Pages a horizontal strip (movingParent) in steps of PageSize between SliderBorderMinX and
 * SliderBorderMaxX. Page 0 sits at SliderBorderMaxX, and the page index grows as x decreases. Drag
 * events from the background and from every child BroadcastCollider move the strip with
 * rubber-band overshoot at the ends. On release, inertia picks a page whose x becomes
 * targetPositionX. When not dragging, Update eases the strip toward targetPositionX; every frame
 * it also places and fades a current-page marker and fades the two arrow sprites near the ends.
 */
using UnityEngine;

public class MovieSlider : MonoBehaviour 
{
    /// <summary>
    /// Drag distance along x beyond which a gesture counts as moved and the pressed button is told
    /// to cancel.
    /// </summary>
    private const float MOVE_THRESHOLD = 0.2f;
    public float SliderBorderMaxX;
    public float SliderBorderMinX = -70f;
    public float PageSize = 7.0f;
    public float PageX = 0.5f;
    /// <summary>
    /// Awake derives these from the borders, so the border and page fields must be set before Awake
    /// runs.
    /// </summary>
    protected float SliderMinX;
    protected float SliderMaxX;
    protected float SliderMinHalfX;
    protected float SliderMaxHalfX;
    protected float pageCount;
    public Transform movingParent;
    public BroadcastCollider backgroundCollider;
    protected BroadcastCollider[] buttons;
    public SpriteRenderer buttonLeftRen, buttonRightRen, current;
    public float StartX;
    protected bool dragging;
    protected bool moved;
    protected float startPosition;
    protected float currentPosition;
    protected float transformStartPosition;
    protected float delta;
    protected float lastDelta;
    protected float inertia;
    protected float speed;
    protected float lerpSpeed = 5f;
    private float targetPositionX;
    private void Awake()
    {
        // Hard limits while dragging: one page beyond each border.
        SliderMinX = SliderBorderMinX - PageSize;
        SliderMaxX = SliderBorderMaxX + PageSize;

        // Half a page beyond each border; past these, Update snaps the target back to the border.
        SliderMinHalfX = SliderBorderMinX - PageSize * 0.5f;
        SliderMaxHalfX = SliderBorderMaxX + PageSize * 0.5f;

        // Example: borders 0 and -70 with PageSize 7 give pageCount 10, so page indices run from 0
        // to 10.
        pageCount = (SliderBorderMaxX - SliderBorderMinX)/PageSize;
    }
    private void Start()
    {
        if(this.movingParent == null) { this.movingParent = this.transform; }
        this.targetPositionX = this.movingParent.transform.localPosition.x;
        this.backgroundCollider.Input += this.backgroundCollider_Input;
        this.backgroundCollider.DragInput += this.backgroundCollider_DragInput;

        // Child colliders, such as movie buttons, feed the same handlers, so a drag that starts on
        // a button still scrolls the strip.
        this.buttons = GetComponentsInChildren<BroadcastCollider>();
        for (int i = 0; i < buttons.Length; i++)
        {
            this.buttons[i].Input += this.backgroundCollider_Input;
            this.buttons[i].DragInput += this.backgroundCollider_DragInput;
        }
    }
    public void Initialize()
    {
    }
    private void backgroundCollider_DragInput(Vector3 position, BroadcastCollider broadcastCollider)
    {
        
        // The first DragInput of a gesture captures the start positions and resets the motion
        // values. InputEnded clears dragging again.
        if (dragging == false)
        {
            transformStartPosition = this.movingParent.localPosition.x;
            dragging = true;
            startPosition = position.x;
            currentPosition = startPosition;
            delta = 0;
            lastDelta = 0;
            inertia = 0f;
            speed = 0;
            moved = false;

            lerpSpeed = 5f;

        }

        currentPosition = position.x;
        delta = currentPosition - startPosition;

        // inertia is a smoothed per-event change of delta, so it follows the recent drag velocity
        // and direction rather than the total distance.
        inertia = Mathf.Lerp(inertia, delta - lastDelta, Time.deltaTime*5f);
        lastDelta = delta;
        


        // Past the threshold, the collider's user data, if it is an IButtonNotification, is told
        // the button moved. This repeats on every later drag event of the gesture.
        if (Mathf.Abs(delta) > MOVE_THRESHOLD)
        {

            var notifyHandler = broadcastCollider.GetUserData<IButtonNotification>();
            if (notifyHandler != null)
            {
                notifyHandler.OnButtonMoved(delta);
            }
            
            moved = true;
        }
    }
    private void backgroundCollider_Input(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        switch (inputPhase) {
            case InputPhase.InputBegan:
                break;
            case InputPhase.InputEnded:
                if (dragging)
                {
                    dragging = false;
                    if (moved)
                    {
                        // Fractional page index from the current x, clamped to the borders.
                        // Example: x = -24.5 with SliderBorderMaxX 0 and PageSize 7 gives 3.5.
                        float pageI = (SliderBorderMaxX - Mathf.Clamp(movingParent.localPosition.x, SliderBorderMinX, SliderBorderMaxX))/PageSize;
                        
                        float actualPageIndex = Mathf.Round(pageI);
                        // Each 0.7 of inertia adds one page step. Positive inertia, a drag toward
                        // larger x, steps toward page 0.
                        float steps = Mathf.Round(inertia/0.7f);

                        // Tiny flicks below 0.1 stay on the nearest page. A flick that rounds to
                        // zero steps still moves one page if that neighbour is in range.
                        if(Mathf.Abs(inertia) < 0.1f) { steps = 0.0f; }
                        else if(Mathf.Approximately(steps, 0.0f))
                        {
                            if(actualPageIndex - Mathf.Sign(inertia) >= 0 &&
                               actualPageIndex - Mathf.Sign(inertia) <  pageCount)
                            {
                                steps = Mathf.Sign(inertia);
                            }
                        }

                        // If the stepped page is in range, the fractional index is replaced by its
                        // rounded value. If not, the target lies beyond a border and Update's
                        // rubber band pulls it back. Example: pageI 2.4 and inertia 0.5 give 1
                        // step and rounded page 2, so the target is SliderBorderMaxX - 7.
                        if (pageI - steps >= 0 &&
                            pageI - steps <= pageCount)
                        {
                            pageI = actualPageIndex;
                        }

                        targetPositionX = SliderBorderMaxX - (pageI - steps)*PageSize;


                        speed = inertia * 70f;
                    }
                    else
                    {
                        // A release without movement leaves targetPositionX unchanged, so the
                        // strip eases back to its previous page.
                        speed = 0;
                    }
                }
                break;
        }
    }

	/// <summary>
	/// Setting both the target and the position moves the strip instantly, with no easing in
	/// Update.
	/// </summary>
	public void SetPos(float xpos)
	{
		targetPositionX = xpos;
		Vector3 pos = movingParent.localPosition;
		pos.x = xpos;
		movingParent.localPosition = pos;
	}

    void Update()
    {
        float pageIndex = 0f;


        if(dragging == false)
        {
            Vector3 pos = movingParent.localPosition;
            // Closes the fraction deltaTime * lerpSpeed of the remaining gap each frame, so motion
            // slows as the strip nears the target.
            pos.x = Mathf.Lerp(pos.x, targetPositionX, Time.deltaTime * lerpSpeed);
            
            // When the strip is beyond a border, the target itself drifts toward that border,
            // pulling an overshooting target back gradually.
            if(pos.x < SliderBorderMinX) { targetPositionX = Mathf.Lerp(targetPositionX, SliderBorderMinX, Time.deltaTime*5f); }
            else if(pos.x > SliderBorderMaxX) { targetPositionX = Mathf.Lerp(targetPositionX, SliderBorderMaxX, Time.deltaTime*5f); }

            // More than half a page past a border, the target snaps to the border and the position
            // is clamped to the half-page band.
            if(pos.x < SliderMinHalfX) 
            { 
                targetPositionX = SliderBorderMinX;
                pos.x = Mathf.Clamp(pos.x, SliderMinHalfX, SliderMaxHalfX);
                lerpSpeed = 5f;
                
            }
            else if(pos.x > SliderMaxHalfX) 
            { 
                targetPositionX = SliderBorderMaxX;
                pos.x = Mathf.Clamp(pos.x, SliderMinHalfX, SliderMaxHalfX);
                lerpSpeed = 5f; 
            }
            
            movingParent.transform.localPosition = pos;
        } 
        else 
        {
            float tmpX = transformStartPosition + delta;
            
            // Overshoot past a border is halved for a rubber-band feel. Example: border -70 and a
            // raw x of -76 give -73.
            if(tmpX < SliderBorderMinX) { tmpX = 0.5f * (tmpX + SliderBorderMinX); }
            else if(tmpX > SliderBorderMaxX) { tmpX = 0.5f * (tmpX + SliderBorderMaxX); }

            tmpX = Mathf.Clamp(tmpX, SliderMinX, SliderMaxX);

            // The strip follows the finger with easing rather than exactly.
            float targetPointerPosition = Mathf.Lerp(movingParent.localPosition.x, tmpX, Time.deltaTime * lerpSpeed);
            
            movingParent.localPosition = new Vector3(targetPointerPosition, movingParent.localPosition.y, movingParent.localPosition.z);
        }

        pageIndex = (SliderBorderMaxX - Mathf.Clamp(movingParent.localPosition.x, SliderBorderMinX, SliderBorderMaxX))/PageSize;


        Vector3 pos0 = current.transform.localPosition;
        // The marker moves PageX from StartX for each page of the rounded index.
        pos0.x = StartX + PageX * Mathf.Round(pageIndex);
        current.transform.localPosition = pos0;

        float offset = Mathf.Abs(pageIndex - Mathf.Round(pageIndex));

        Color color = current.color;
        // offset is 0 on a page and 0.5 midway between pages. Alpha is therefore 1 on a page (0.4
        // + 1, clamped) and 0.4 midway.
        color.a = Mathf.Clamp01(0.4f + Mathf.Lerp(1f, 0f, offset * 2f));
        current.color = color;

        float sliderPos = movingParent.localPosition.x;

        float sliderDistanceToLeftBorder = PageSize*0.5f;
        float sliderDistanceToRightBorder = PageSize*0.5f;

        color = buttonLeftRen.color;
        color.a = 1f;
        // The left arrow fades out near SliderBorderMaxX. With PageSize 7, alpha is 1 at
        // SliderBorderMaxX - 3.5 and 0 at SliderBorderMaxX - 2.5 and beyond.
        if(sliderPos > (SliderBorderMaxX - sliderDistanceToLeftBorder))
        {
            color.a = Mathf.InverseLerp((SliderBorderMaxX - (sliderDistanceToLeftBorder-1)), (SliderBorderMaxX - sliderDistanceToLeftBorder), sliderPos);
        }

        buttonLeftRen.color = color;
        color = buttonRightRen.color;
        color.a = 1f;
        // The right arrow mirrors this near SliderBorderMinX.
        if(sliderPos < (SliderBorderMinX + sliderDistanceToRightBorder))
        {
            color.a = Mathf.InverseLerp((SliderBorderMinX + (sliderDistanceToRightBorder-1)), (SliderBorderMinX + sliderDistanceToRightBorder), sliderPos);
        }

        buttonRightRen.color = color;

    }

    public void OnLeftButtonPushed()
    {
        float pageIndex = Mathf.Round((SliderBorderMaxX - Mathf.Clamp(movingParent.localPosition.x, SliderBorderMinX, SliderBorderMaxX))/PageSize);
        // Moves one page toward page 0 from the rounded current page; nothing changes on page 0.
        if(pageIndex > 0)
        {
            targetPositionX = SliderBorderMaxX - (pageIndex-1)*PageSize;
        }
    }

    public void OnRightButtonPushed()
    {
        float pageIndex = Mathf.Round((SliderBorderMaxX - Mathf.Clamp(movingParent.localPosition.x, SliderBorderMinX, SliderBorderMaxX))/PageSize);

        // Stops at the last page, whose index equals the page count.
        if(pageIndex < (SliderBorderMaxX - SliderBorderMinX)/PageSize)
        {
            targetPositionX = SliderBorderMaxX - (pageIndex+1)*PageSize;
        }
    }
}
