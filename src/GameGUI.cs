/*
 * Holds the state and scene references for an in-game HUD: a total and bonus score, an advantage
 * bar, a score multiplier bar, play/pause, win and lose popups with stars, per-run note statistics
 * and tap tracking for special events. Initialize sets a static instance once. Three properties
 * forward the two figures and the special backgrounds from NoteEmitter's instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GameGUI : MonoBehaviour
{
    /// <summary>
    /// Symmetric bounds of plus or minus 5.38, unlike the multiplier pair below, which runs from -2
    /// to 3.
    /// </summary>
    const float AdvantageBorderMin = -5.38f;
    const float AdvantageBorderMax = 5.38f;

    const float MultiplierAdvantageBorderMin = -2f;
    const float MultiplierAdvantageBorderMax = 3f;

    bool initialized = false;

    [NonSerialized]
    public GameState gameState = GameState.Warmup;
    int currentSpecialBackground = 0;

    public Sprite[] playPauseSprites;

    int totalScore = 0;
    int queueNoteCount = 0;
    readonly int queueNoteLimit = 10;

    public GameObject nextButton;

    public Animation totalScoreAnimationComponent;
    public SpriteText totalScoreSpriteText;

    public Animation bonusScoreAnimationComponent;
    public SpriteText bonusScoreSpriteText;

    public Animation perfectBounsAnimationComponent;
    public Animation excellentBonusAnimationComponent;

    public Transform advantageGreenBar;
    public Transform advantageGreenBarMask;
    public Transform advantagePointer;

    [NonSerialized]
    public float advantagePercent = 0.5f;
    [NonSerialized]
    public static float[] adventageUp = new float[] { 10f, 4f, 3f, 1.5f };
    [NonSerialized]
    public static float[] adventageDown = new float[] { 5f, 15f, 20f, 30f };
    float advantageUpPercent = 0.01f;
    float advantageDownPercent = 0.02f;

    public Renderer[] multiplierXOnArray;
    
    public int multiplierValue = 1;
    readonly int multiplierMaxValue = 5;
    /// <summary>
    /// Six evenly spaced steps of 0.20 from 0 to 1, one more entry than multiplierMaxValue, so
    /// every index from 0 to 5 is valid.
    /// </summary>
    readonly float[] multiplierProgressDict = new float[] { 0.0f, 0.20f, 0.40f, 0.60f, 0.80f, 1.00f };

    public Transform multiplierBarMask;
    float multiplier;
    float multiplierY;

    public SpriteRenderer playPauseButton;

    public Transform pausePopup;

    public GameObject winChopin;
    public GameObject winNotification;

    public Transform winPopup;
    public Transform[] winPopupStars;

    public SpriteText winTotalScoreSprite;
    public SpriteText winAccuracy;
    public SpriteText winComboAmount;

    /// <summary>
    /// Three ascending thresholds, 15, 40 and 70.
    /// </summary>
    public readonly List<int> rankPercent = new List<int> { 15, 40, 70 };

    public GameObject loseChopin;
    public GameObject loseNotification;

    public Transform losePopup;
    public Transform[] losePopupStars;

    public Transform disconnectedPopup;

    public SpriteText loseTotalScoreSprite;
    public SpriteText loseAccuracy;
    public SpriteText loseComboAmount;

    private int releasedNoteAmount;
    private int caughtNoteAmount;
    private int bonusAmount;

    public Transform[] specialsEvents;
    readonly List<float> eventDisplayTime = new List<float> { 3.0f, 3.0f, 2.0f, 1.0f };

    public BroadcastCollider taptapCollider;

    #region "[Statistics]"

    int perfectCount = 0;
    int goldCount = 0;
    int maestroChain = 0;
    bool actionChoosen;
    bool gotAllPerfect = true;
    bool anyNoteCatched;

    #endregion

    #region "Special Events"

    int specialEventIdx = 0;
    int tapCount = 0;
    float tapTime = 0;

    // State << NONE, WAITING_DOUBLE, WAITING_RELEASE >>
    int tapState = 0;
    bool doubleTapRequest = false;

    #endregion

    SequenceKeyFrame pausePopupSeqKeyFrame;

    int __timeSamples = -1;
    bool wasWarmup;

    SequenceKeyFrame nextButtonKeyFrame;
    SequenceKeyFrame winKeyFrame, loseKeyFrame;

    int scoreToSave;
    int starCountToSave;

    SequenceKeyFrame winLosePopupSeqKeyFrame;
    SequenceKeyFrame specialEventSeqKeyFrame;
    bool specialEventGenerated = false;

    #region | Instance |

    static GameGUI instance = null;

    public static GameGUI Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The first GameGUI to call this claims the static instance. A later GameGUI returns at the
    /// Instance check without setting its own flag, so it never becomes the instance.
    /// </summary>
    public void Initialize()
    {
        if (initialized)
            return;

        if (Instance != null)
            return;

        instance = this;

        // Always true right after the assignment, so initialized is set whenever this component
        // has just become the instance.
        if (instance != null)
        {
            initialized = true;
        }
    }

    #endregion

    /// <summary>
    /// Reads NoteEmitter.Instance on every access, so that instance must already exist before this
    /// is used.
    /// </summary>
    public BaseFigure figure1
    {
        get { return NoteEmitter.Instance.figure1; }
    }

    public BaseFigure figure2
    {
        get { return NoteEmitter.Instance.figure2; }
    }

    public Special[] specialBackgroungs
    {
        get { return NoteEmitter.Instance.specialBackgroungs; }
    }
}
