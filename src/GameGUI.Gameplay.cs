/*
 * Runs one round of play on the game screen. It counts notes and scores, moves the advantage bar
 * between the two sides, raises the score multiplier, pauses and resumes the game together with
 * its music, and ends the round with win or lose popups, saved results and achievements. Start
 * wires up the scene and the tap input. Each frame, LateUpdate eases both bars toward their
 * targets and fires the special attack when one is on offer and the player asks for it. gameState,
 * advantagePercent and the multiplier fields are shared by most methods. In multiplayer, advantage
 * changes, pause, resume and end-of-round choices are also sent through Multiplayer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GameGUI : MonoBehaviour
{
    #region | Statistics |

    /// <summary>
    /// Counts bonus notes that were touched. BonusNote calls this when one is caught.
    /// </summary>
    public void goldCatch()
    {
        goldCount++;
    }

    /// <summary>
    /// CheckPostWonAchievements grants impossibru only while gotAllPerfect is still set when a
    /// round is won.
    /// </summary>
    public void ResetAllPerfect()
    {
        gotAllPerfect = false;
    }

    /// <summary>
    /// If this is never called during a round, CheckPostWonAchievements grants wat.
    /// </summary>
    public void AnyNoteCatched()
    {
        anyNoteCatched = true;
    }

    #endregion

    /// <summary>
    /// ResetMultiplier calls this, so breaking the multiplier chain also clears the combo.
    /// </summary>
    public void resetCombo()
    {
        maestroChain = 0;
    }

    public void addToCombo()
    {
        maestroChain++;
    }

    public void IncreasePerfectNoteCount()
    {
        perfectCount++;
    }

    /// <summary>
    /// A Vector3 property has to be read, changed and written back whole. These helpers do that
    /// while keeping the other axes as they were.
    /// </summary>
    public static void SetLPosXY(Transform tr, float x, float y)
    {
        Vector3 v = tr.localPosition;
        v.x = x;
        v.y = y;
        tr.localPosition = v;
    }

    public static void SetLPosY(Transform tr, float y)
    {
        Vector3 v = tr.localPosition;
        v.y = y;
        tr.localPosition = v;
    }

    public static void SetLScaleX(Transform tr, float x)
    {
        Vector3 v = tr.localScale;
        v.x = x;
        tr.localScale = v;
    }

    /// <summary>
    /// The game starts in Warmup, so PauseGame ignores requests until StartGame switches to Play.
    /// </summary>
    void Awake()
    {
        gameState = GameState.Warmup;

        // Widens the advantage bar by the screen aspect, clamped to 1.25..16/9. For example,
        // aspect 4/3 gives 0.6 × 1.333 = 0.8, and aspect 2.0 is clamped to 16/9, giving about
        // 1.067.
        SetLScaleX(advantageGreenBar.transform.parent, 0.6f * Mathf.Clamp(Camera.main.aspect, 1.25f, 16f / 9f));
    }

    void Start()
    {
        Initialize();

        GameMultiplayer.Instance.Initialize();

        NoteEmitter.gameUIInstance = instance;

        // Popups start at zero scale so the elastic animations can grow them from nothing.
        // OnDisconnected shows disconnectedPopup by setting its scale to one.
        Vector3 normalLocalScale = new Vector3(0.0f, 0.0f, 1.0f);
        pausePopup.localScale = normalLocalScale;
        winPopup.localScale = normalLocalScale;
        losePopup.localScale = normalLocalScale;
        disconnectedPopup.localScale = normalLocalScale;

        // Every special event prompt in this round uses the first entry of specialsEvents.
        specialEventIdx = 0;

        winChopin.SetActive(false);
        winNotification.SetActive(false);
        loseChopin.SetActive(false);
        loseNotification.SetActive(false);

        for (int i = 0; i < winPopupStars.Length; i++)
        {
            winPopupStars[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < losePopupStars.Length; i++)
        {
            losePopupStars[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < specialBackgroungs.Length; i++)
        {
            specialBackgroungs[i].gameObject.SetActive(false);
        }

        initAchievement();

        // This must come after Initialize, because RecalcAdvantage reads NoteEmitter's note
        // counts.
        SetOnePlayerGame();

        ProgressManager.Instance.FadeIn(null, 1.0f);

        taptapCollider.Input += new BroadcastCollider.InputEventHandler(taptapCollider_Input);
    }

    #region [Mode One player Methods]

    /// <summary>
    /// Detects a two-finger tap made twice in a row. tapCount counts fingers down. The first press
    /// records its time, and a second finger within 0.2 s sets tapState 1. When every finger is up,
    /// state 1 becomes 2. The next two-finger press that also comes within 0.2 s finds state 2,
    /// resets it to 0 and fires OnDoubleTapped. A release that leaves no finger down while the
    /// state is not 1 drops the state back to 0.
    /// </summary>
    void taptapCollider_Input(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        switch (inputPhase)
        {
            case InputPhase.InputBegan:

                tapCount++;

                if (tapCount == 1)
                {
                    tapTime = Time.time;
                }
                else if (tapCount == 2 && (Time.time - tapTime) < 0.2f)
                {
                    if (tapState == 0) tapState = 1;
                    if (tapState == 2)
                    {
                        tapState = 0;
                        OnDoubleTapped();
                    }
                }

                break;

            case InputPhase.InputEnded:
            case InputPhase.InputFocusOff:
            // An end, an exit or a lost focus each release one counted finger. The count never
            // goes below zero.
            case InputPhase.FocusOff:

                if (tapCount > 0)
                {
                    tapCount--;
                }

                if (tapCount == 0)
                {
                    if (tapState == 1) tapState = 2;
                    else tapState = 0;
                }

                Debug.Log(inputPhase + " tapTime " + tapTime + ", tapState " + tapState + ", tapCount " + tapCount);

                break;
        }
    }

    /// <summary>
    /// The request lives for one frame only. LateUpdate reads it and then clears it.
    /// </summary>
    void OnDoubleTapped()
    {
        Debug.Log("OnDoubleTapped");

        doubleTapRequest = true;
    }

    public void StartGame()
    {
        gameState = GameState.Play;
    }

    /// <summary>
    /// Sets the bar to the middle and the multiplier to 1. Passing true snaps both bars into place
    /// instead of easing them.
    /// </summary>
    void SetOnePlayerGame()
    {
        advantagePercent = 0.5f;
        UpdateAdvantage(true);
        multiplierValue = 1;
        UpdateMultiplierAdvantage(true);
        RecalcAdvantage();
    }

    /// <summary>
    /// Each step is half of the bar divided by the difficulty's note count, scaled by that
    /// difficulty's factor. For example, with 200 notes and a factor of 1 the step is 0.5 / 200 =
    /// 0.0025, so 200 gains carry the pointer from 0.5 to the edge.
    /// </summary>
    public void RecalcAdvantage()
    {
        switch (ProgressManager.Instance.Difficulty)
        {
            case Difficulty.Easy:
                advantageUpPercent = 0.5f / NoteEmitter.Instance.noteAmount[0] * adventageUp[0];
                advantageDownPercent = 0.5f / NoteEmitter.Instance.noteAmount[0] * adventageDown[0];
                break;

            case Difficulty.Normal:
                advantageUpPercent = 0.5f / NoteEmitter.Instance.noteAmount[1] * adventageUp[1];
                advantageDownPercent = 0.5f / NoteEmitter.Instance.noteAmount[1] * adventageDown[1];
                break;

            case Difficulty.Hard:
                advantageUpPercent = 0.5f / NoteEmitter.Instance.noteAmount[2] * adventageUp[2];
                advantageDownPercent = 0.5f / NoteEmitter.Instance.noteAmount[2] * adventageDown[2];
                break;

            case Difficulty.Chopin:
                advantageUpPercent = 0.5f / NoteEmitter.Instance.noteAmount[3] * adventageUp[3];
                advantageDownPercent = 0.5f / NoteEmitter.Instance.noteAmount[3] * adventageDown[3];
                break;
        }

        // In multiplayer both directions use the up step, so a gain and a loss move the bar by the
        // same amount.
        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            advantageDownPercent = advantageUpPercent;
        }
    }

    /// <summary>
    /// A static entry point that does nothing when no instance exists.
    /// </summary>
    public static void RecalcAdvantageCheats()
    {
        if (Instance != null)
        {
            Instance.RecalcAdvantage();
        }
    }

    public void ShowStatistics()
    {
        ShowOnePlayerStatistics();
    }

    public void NetworkPlayAgain()
    {
        PlayAgainOnePlayerButtonAction();
    }

    public void NetworkMainMenu()
    {
        MainMenuOnePlayerButtonAction();
    }

    public void NetworkNextLevel()
    {
        NextOnePlayerButtonAction();
    }

    /// <summary>
    /// Acts locally first, then tells the peer in multiplayer.
    /// </summary>
    void NextButtonAction()
    {
        NextOnePlayerButtonAction();

        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            Multiplayer.Instance.SendNextButton();
        }
    }

    void PlayAgainButtonAction()
    {
        // A replay needs GetGameDiamond to return at least 2 × difficulty index + 1. For example,
        // Hard (index 2) needs at least 5. With fewer, only the input gate is reopened.
        if (ProgressManager.Instance.GetGameDiamond() < (int)ProgressManager.Instance.Difficulty * 2 + 1)
        {
            TraceCollider.Instance.EnableInput();
            return;
        }

        PlayAgainOnePlayerButtonAction();

        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            Multiplayer.Instance.SendPlayAgain();
        }
    }

    void MainMenuButtonAction()
    {
        MainMenuOnePlayerButtonAction();

        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            Multiplayer.Instance.SendMainMenu();
        }
    }

    /// <summary>
    /// The default of -1 means the current advantagePercent is used.
    /// </summary>
    public void GenerateEvent(float advantage = -1)
    {
        GenerateEventOnePlayer(advantage);
    }

    public void IncreaseReleasedNoteAmount()
    {
        releasedNoteAmount++;
    }

    public void IncreaseCaughtNoteAmount()
    {
        caughtNoteAmount++;
    }

    /// <summary>
    /// Server gains push advantagePercent toward 1 and client gains push it toward 0. A step that
    /// would pass a bound is skipped whole, not clamped. For example, at 0.99 with a step of 0.025
    /// nothing changes. With sendData, the opposite-named message goes to the peer.
    /// </summary>
    public void IncreaseServerAdvantage(bool sendData = false)
    {
        if (advantagePercent + advantageUpPercent <= 1.0f)
        {
            advantagePercent += advantageUpPercent;
        }

        if (sendData)
        {
            Multiplayer.Instance.SendDecreaseAdvantage();
        }
    }

    public void DecreaseServerAdvantage(bool sendData = false)
    {
        if (advantagePercent - advantageDownPercent >= 0.0f)
        {
            advantagePercent -= advantageDownPercent;
        }

        if (sendData)
        {
            Multiplayer.Instance.SendIncreaseAdvantage();
        }
    }

    public void IncreaseClientAdvantage(bool sendData = false)
    {
        if (advantagePercent - advantageDownPercent >= 0.0f)
        {
            advantagePercent -= advantageDownPercent;
        }

        if (sendData)
        {
            Multiplayer.Instance.SendDecreaseAdvantage();
        }
    }

    public void DecreaseClientAdvantage(bool sendData = false)
    {
        if (advantagePercent + advantageUpPercent <= 1.0f)
        {
            advantagePercent += advantageUpPercent;
        }

        if (sendData)
        {
            Multiplayer.Instance.SendIncreaseAdvantage();
        }
    }

    /// <summary>
    /// These variants apply changes reported by the peer and send nothing back.
    /// </summary>
    public void IncreaseNetworkServerAdvantage()
    {
        if (advantagePercent + advantageDownPercent <= 1.0f)
        {
            advantagePercent += advantageDownPercent;
        }
    }

    public void DecreaseNetworkServerAdvantage()
    {
        if (advantagePercent - advantageUpPercent >= 0.0f)
        {
            advantagePercent -= advantageUpPercent;
        }
    }

    public void IncreaseNetworkClientAdvantage()
    {
        if (advantagePercent - advantageUpPercent >= 0.0f)
        {
            advantagePercent -= advantageUpPercent;
        }
    }

    public void DecreaseNetworkClientAdvantage()
    {
        if (advantagePercent + advantageDownPercent <= 1.0f)
        {
            advantagePercent += advantageDownPercent;
        }
    }

    public void IncreaseBonusAmount()
    {
        bonusAmount++;
    }

    /// <summary>
    /// Every call refreshes the score text and replays its pop animation.
    /// </summary>
    public void IncreaseTotalScore(int additionalScore)
    {
        totalScore += additionalScore;
        totalScoreSpriteText.Text = totalScore.ToString();
        totalScoreAnimationComponent.Play();
    }

    public void IncreaseAdvantage()
    {
        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            IncreaseServerAdvantage(true);
            IncreaseClientAdvantage(true);
        }
        else
        {
            if (advantagePercent + advantageUpPercent <= 1.0f)
            {
                advantagePercent += advantageUpPercent;
            }
        }
    }

    public void DecreaseAdvantage()
    {
        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            DecreaseServerAdvantage(true);
            DecreaseClientAdvantage(true);
        }
        else
        {
            if (advantagePercent - advantageDownPercent >= 0.0f)
            {
                advantagePercent -= advantageDownPercent;
            }
        }
    }

    /// <summary>
    /// Entry k of multiplierXOnArray lights the marker for multiplier k + 2, so going from 1 to 2
    /// enables index 0. At multiplierMaxValue nothing happens.
    /// </summary>
    public void IncreaseMultiplier()
    {
        if (multiplierValue == multiplierMaxValue)
        {
            return;
        }

        multiplierValue++;
        multiplierXOnArray[multiplierValue - 2].enabled = true;
    }

    /// <summary>
    /// A miss clears the combo, the multiplier, the queued count and every marker, and it also
    /// costs one step of advantage.
    /// </summary>
    public void ResetMultiplier()
    {
        resetCombo();

        multiplierValue = 1;
        queueNoteCount = 0;
        for (int i = 0; i < multiplierXOnArray.Length; i++)
        {
            multiplierXOnArray[i].enabled = false;
        }

        DecreaseAdvantage();
    }

    /// <summary>
    /// Every queueNoteLimit notes in a row raise the multiplier by one. For example, with a limit
    /// of 10 this happens at the 10th, 20th and later notes. Every call also gains one step of
    /// advantage.
    /// </summary>
    public void IncreaseQueueNoteCount()
    {
        queueNoteCount++;
        if (queueNoteCount == queueNoteLimit)
        {
            IncreaseMultiplier();
            queueNoteCount = 0;
        }

        IncreaseAdvantage();
    }

    /// <summary>
    /// Returns the length of the bonus animation, so the caller can wait for it to finish.
    /// </summary>
    public float ReleasePerfectBonusScore(int score)
    {
        IncreaseBonusAmount();

        bonusScoreSpriteText.Text = score.ToString();
        perfectBounsAnimationComponent.Play();
        bonusScoreAnimationComponent.Play();

        return bonusScoreAnimationComponent.clip.length;
    }

    public float ReleaseExcellentBonusScore(int score)
    {
        IncreaseBonusAmount();

        bonusScoreSpriteText.Text = score.ToString();
        excellentBonusAnimationComponent.Play();
        bonusScoreAnimationComponent.Play();

        return bonusScoreAnimationComponent.clip.length;
    }

    /// <summary>
    /// Ignored while ProgressManager reports inProgress.
    /// </summary>
    void PlayPauseButtonAction()
    {
        if (ProgressManager.Instance.inProgress)
            return;

        PauseGameNow();
    }

    /// <summary>
    /// This only pauses, starting from Play. It never resumes, and it ignores calls during Warmup.
    /// </summary>
    public void PauseGame(bool pauseSignal = false)
    {
        if (gameState != GameState.Pause && gameState != GameState.Warmup)
        {
            if (DebuggerLog.PauseDebug)
            {
                Debug.Log("Sending to PauseGameNow with immediate response");
            }
            PauseGameNow(pauseSignal);
        }
        else if (DebuggerLog.PauseDebug)
        {
            Debug.Log("Ignoring PauseGame request, current state: " + gameState);
        }
    }

    public void PauseAudioSourceAfterResume()
    {
    }

    /// <summary>
    /// PausePopupAnimationFinished treats a negative value as no saved music position, and sets -1
    /// after using one.
    /// </summary>
    public int timeSamples
    {
        get { return __timeSamples; }
        set { __timeSamples = value; }
    }

    /// <summary>
    /// Passes false for sendNetworkSignal so that the peer's pause is not sent back to it.
    /// </summary>
    public void OnNetworkPause()
    {
        if (gameState == GameState.Play)
        {
            PauseGameNow(false, false);
        }
    }

    public void OnNetworkResume()
    {
        if (gameState == GameState.Pause)
        {
            PauseGameNow(false, false);
        }
    }

    /// <summary>
    /// Toggles the pause. Play or Warmup becomes Pause, and Pause returns to the remembered state.
    /// End changes nothing, and after a disconnect nothing happens at all. wasWarmup records
    /// whether music was running, so Warmup pauses leave the audio alone.
    /// </summary>
    public void PauseGameNow(bool pauseSignal = false, bool sendNetworkSignal = true)
    {
        if (isDisconnected)
            return;

        switch (gameState)
        {
            case GameState.Play:
            case GameState.Warmup:
                wasWarmup = gameState == GameState.Warmup;

                if (!wasWarmup && sendNetworkSignal && ProgressManager.Instance.IsMultiplayerGameMode)
                {
                    Multiplayer.Instance.SendPause();
                }

                pausePopup.gameObject.SetActive(true);
                gameState = GameState.Pause;
                playPauseButton.sprite = playPauseSprites[0];

                if (pausePopupSeqKeyFrame != null)
                {
                    Animate.Instance.StopKeyFrame(pausePopupSeqKeyFrame);
                }

                // Freezes scaled game time. It stays frozen until PausePopupAnimationFinished runs
                // at the end of the resume animation.
                Time.timeScale = 0;

                // With pauseSignal, the music is stopped and its sample position kept, and the
                // popup appears at full size at once. Otherwise the music is paused and the popup
                // grows with an elastic ease.
                if (pauseSignal)
                {
                    if (!wasWarmup)
                    {
                        timeSamples = NoteEmitter.Instance.musicAudioSource.timeSamples;
                        NoteEmitter.Instance.musicAudioSource.Stop();
                    }
                    pausePopup.transform.localScale = new Vector3(1.0f, 1.0f, pausePopup.transform.localScale.z);
                }
                else
                {
                    if (!wasWarmup)
                    {
                        NoteEmitter.Instance.musicAudioSource.Pause();
                    }
                    pausePopupSeqKeyFrame = new SequenceKeyFrame(
                        0,
                        new SimultaneousKeyFrame(
                            1,
                            new NPScaleToLocalX(2, pausePopup, 1.2f, 0.8f, Ease.EaseOutElastic),
                            new NPScaleToLocalY(3, pausePopup, 1.2f, 0.8f, Ease.EaseOutElastic)
                        )
                    );
                    Animate.Instance.StartKeyFrame(pausePopupSeqKeyFrame);
                }

                break;

            // Resuming shrinks the popup first. Time and music restart only when the shrink
            // sequence calls PausePopupAnimationFinished.
            case GameState.Pause:

                if (!wasWarmup && sendNetworkSignal && ProgressManager.Instance.IsMultiplayerGameMode)
                {
                    Multiplayer.Instance.SendResume();
                }

                pausePopup.gameObject.SetActive(true);
                gameState = wasWarmup ? GameState.Warmup : GameState.Play;
                playPauseButton.sprite = playPauseSprites[1];

                if (pausePopupSeqKeyFrame != null)
                {
                    Animate.Instance.StopKeyFrame(pausePopupSeqKeyFrame);
                }

                pausePopupSeqKeyFrame = new SequenceKeyFrame(
                    0,
                    new SimultaneousKeyFrame(
                        1,
                        new NPScaleToLocalX(2, pausePopup, 0.0f, 0.5f, Ease.EaseInBack),
                        new NPScaleToLocalY(3, pausePopup, 0.0f, 0.5f, Ease.EaseInBack)
                    ),
                    new InvokeDelagate(4, PausePopupAnimationFinished)
                );
                Animate.Instance.StartKeyFrame(pausePopupSeqKeyFrame);
                break;
        }
    }

    /// <summary>
    /// Runs at the end of the resume animation. If the music is not playing, a saved position of 0
    /// or more is applied and cleared before Play.
    /// </summary>
    void PausePopupAnimationFinished(int id, object param)
    {
        Time.timeScale = 1;
        if (!wasWarmup)
        {
            if (!NoteEmitter.Instance.musicAudioSource.isPlaying)
            {
                if (timeSamples >= 0)
                {
                    Debug.Log("RESUME : " + timeSamples);
                    NoteEmitter.Instance.musicAudioSource.timeSamples = timeSamples;
                    timeSamples = -1;
                }
                NoteEmitter.Instance.musicAudioSource.Play();
            }
        }
        wasWarmup = false;

        // Reopens the input gate in case it was closed.
        if (TraceCollider.Instance.IsDisabled())
        {
            TraceCollider.Instance.EnableInput();
        }
    }

    /// <summary>
    /// actionChoosen is shared by Next, Play Again and Main Menu, so only the first of them acts in
    /// a round.
    /// </summary>
    void NextOnePlayerButtonAction()
    {
        if (actionChoosen)
        {
            return;
        }

        actionChoosen = true;

        if (gameState == GameState.End)
        {
            // Moving on needs the end state and at least half the bar, unless the game is
            // multiplayer.
            if (advantagePercent >= 0.5f || ProgressManager.Instance.IsMultiplayerGameMode)
            {
                ProgressManager.Instance.ShowFade();
                nextButtonKeyFrame = new SequenceKeyFrame(
                    0,
                    new FadeKeyFrame(1, 1),
                    new DelayKeyframe(2, 0.5f),
                    new InvokeDelagate(5, OnePlayerLoadLevel)
                );
                Animate.Instance.StartKeyFrame(nextButtonKeyFrame);
            }
        }
    }

    /// <summary>
    /// Multiplayer goes to the next multiplayer level's Versus stage. A single player goes to the
    /// current level's Outro.
    /// </summary>
    void OnePlayerLoadLevel(int id, object param)
    {
        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
            ProgressManager.Instance.SetNextMultiplayerLevel();
            ProgressManager.Instance.SetLevelStage(LevelStage.Versus);
        }
        else
        {
            ProgressManager.Instance.SetLevelStage(LevelStage.Outro);
        }
        ProgressManager.Instance.LoadNextStage();
    }

    /// <summary>
    /// Replays the Versus stage.
    /// </summary>
    void PlayAgainOnePlayerButtonAction()
    {
        if (actionChoosen)
        {
            return;
        }

        actionChoosen = true;
        ProgressManager.Instance.SetLevelStage(LevelStage.Versus);
        ProgressManager.Instance.LoadNextStage();
    }

    void MainMenuOnePlayerButtonAction()
    {
        if (actionChoosen)
        {
            return;
        }

        actionChoosen = true;
        ProgressManager.Instance.SelectLevel(Level.Menu, LevelStage.Intro);
        ProgressManager.Instance.LoadNextStage();
    }

    void GoToFacebook()
    {
    }

    void GoToTwitter()
    {
    }

    #endregion

    void WriteStats(
        Difficulty difficulty,
        float totalScore,
        float scoreToSave,
        int stars,
        int bonusNotes,
        int notesLeft
    )
    {
    }

    protected void CheckPostWonAchievements(bool haveWon)
    {
        if (!anyNoteCatched)
        {
            Platform.Current.SetAchievement(AchievementID.wat);
        }

        if (haveWon)
        {
            if (gotAllPerfect)
            {
                Platform.Current.SetAchievement(AchievementID.impossibru);
            }

            // The whole-game achievements need a Boss win outside multiplayer.
            if (ProgressManager.Instance.GetCurrentLevel() == Level.Boss && ProgressManager.Instance.gameMode != GameMode.Multiplayer)
            {
                CheckPostWholeGameWonAchivements();
            }
        }
    }

    /// <summary>
    /// Each difficulty also grants every master achievement of the difficulties below it.
    /// </summary>
    protected void CheckPostWholeGameWonAchivements()
    {
        // bosss level

        switch (ProgressManager.Instance.Difficulty)
        {
            case Difficulty.Easy:
                Platform.Current.SetAchievement(AchievementID.minormaster);
                break;
            case Difficulty.Normal:
                Platform.Current.SetAchievement(AchievementID.master);
                Platform.Current.SetAchievement(AchievementID.minormaster);
                break;
            case Difficulty.Hard:
                Platform.Current.SetAchievement(AchievementID.majormaster);
                Platform.Current.SetAchievement(AchievementID.master);
                Platform.Current.SetAchievement(AchievementID.minormaster);
                break;
            case Difficulty.Chopin:
                Platform.Current.SetAchievement(AchievementID.chopin);
                Platform.Current.SetAchievement(AchievementID.majormaster);
                Platform.Current.SetAchievement(AchievementID.master);
                Platform.Current.SetAchievement(AchievementID.minormaster);
                break;
        }

        if (!ProgressManager.Instance.AnyCutsceneWatched)
        {
            Platform.Current.SetAchievement(AchievementID.cantwatch);
        }

        if (!ProgressManager.Instance.AnyAttackUsed)
        {
            Platform.Current.SetAchievement(AchievementID.nopower);
        }
    }

    #region | Game Over |

    public void GoIdle()
    {
        figure1.GoIdle();
        figure2.GoIdle();
    }

    void ShowOnePlayerStatistics()
    {
        GoIdle();

        if (ProgressManager.Instance.IsMultiplayerGameMode && ProgressManager.Instance.GetCurrentLevel() == Level.Boss)
        {
            nextButton.SetActive(false);
        }

        playPauseButton.gameObject.SetActive(false);

        // The saved score is the raw score times the difficulty multiplier, rounded.
        scoreToSave = Mathf.RoundToInt(totalScore * ProgressManager.Instance.GetDifficultyMultiplier(ProgressManager.Instance.Difficulty));

        // Adds one star for each rankPercent threshold that the score's share of maxScoreValue
        // meets. For example, thresholds 50, 75 and 90 with a score at 80 % of the maximum add 2.
        for (int i = 0; i < rankPercent.Count; i++)
        {
            if ((float)totalScore / (float)NoteEmitter.Instance.maxScoreValue[(int)ProgressManager.Instance.Difficulty] * 100.0f >= rankPercent[i])
            {
                starCountToSave++;
            }
        }

        // Results are saved only outside multiplayer.
        if (ProgressManager.Instance.gameMode != GameMode.Multiplayer)
        {
            ProgressManager.Instance.SetLevelResults(
                ProgressManager.Instance.Difficulty,
                ProgressManager.Instance.GetCurrentLevel(),
                advantagePercent > 0.5f,
                scoreToSave,
                starCountToSave
            );
        }

        CheckPostWonAchievements(advantagePercent > 0.5f);

        gameState = GameState.End;

        WriteStats(ProgressManager.Instance.Difficulty,
                   totalScore,
                   scoreToSave,
                   starCountToSave,
                   ScoreEmitter.Instance.bonusCount,
                   0);

        bool weWon = true;

        // In multiplayer weWon stays true, so the win sequence plays.
        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
        }
        else
        {
            weWon = advantagePercent > 0.5;
        }

        if (weWon)
        {
            ProgressManager.Instance.ShowFade();
            // Fade out, wait, play the finisher, show the winning figure, wait, fade back in, then
            // show the popup.
            winKeyFrame = new SequenceKeyFrame(
                0,
                new FadeKeyFrame(3, 1),
                new DelayKeyframe(2, 0.5f),
                new PlayFinisherKeyFrame(),
                new InvokeDelagate(5, DisplayWinChopin),
                new DelayKeyframe(6, 0.5f),
                new FadeKeyFrame(4, 0),
                new InvokeDelagate(8, DisplayWinPopup)
            );
            Animate.Instance.StartKeyFrame(winKeyFrame);
            NoteEmitter.Instance.musicAudioSource.Stop();
        }
        else
        {
            ProgressManager.Instance.ShowFade();
            loseKeyFrame = new SequenceKeyFrame(
                0,
                new DelayKeyframe(2, 0.5f),
                new InvokeDelagate(5, DisplayLoseChopin),
                new DelayKeyframe(6, 0.5f),
                new InvokeDelagate(8, DisplayLosePopup)
            );
            Animate.Instance.StartKeyFrame(loseKeyFrame);
            NoteEmitter.Instance.musicAudioSource.Stop();
        }
    }

    void DisplayWinChopin(int id, object param)
    {
        winChopin.SetActive(true);
        winNotification.SetActive(true);
    }

    void DisplayLoseChopin(int id, object param)
    {
        NoteEmitter.Instance.musicAudioSource.PlayOneShot(ProgressManager.Instance.sfxYouLose);
        loseChopin.SetActive(true);
        loseNotification.SetActive(true);
    }

    void initAchievement()
    {
    }

    void DisplayWinPopup(int id, object param)
    {
        NoteEmitter.Instance.musicAudioSource.Stop();

        List<IAnimateKeyFrame> specialCollectKeyFrames = new List<IAnimateKeyFrame>();

        winTotalScoreSprite.Text = Localization.current["M_TotalScore"] + " " + scoreToSave.ToString();
        // Accuracy is caught notes over released notes as a rounded percent, clamped to 0..100.
        // For example, 45 of 60 gives 75.
        winAccuracy.Text = Localization.current["M_Accuracy"] + " " + Mathf.Clamp(Mathf.RoundToInt(
            (float)caughtNoteAmount / (float)releasedNoteAmount * 100.0f), 0, 100);
        winComboAmount.Text = Localization.current["M_ComboAmount"] + " " + bonusAmount.ToString();

        winPopup.gameObject.SetActive(true);
        gameState = GameState.End;

        // Shows the first starCountToSave stars, so winPopupStars must hold at least that many.
        for (int i = 0; i < starCountToSave; i++)
        {
            winPopupStars[i].gameObject.SetActive(true);
        }

        // DisplayLosePopup passes id 10015 in multiplayer, and that skips the musicality sound.
        if (id != 10015)
        {
            NoteEmitter.Instance.musicAudioSource.PlayOneShot(ProgressManager.Instance.sfxMusicality);
        }

        if (specialCollectKeyFrames.Count > 0)
        {
            winLosePopupSeqKeyFrame = new SequenceKeyFrame(
                0,
                new DelayKeyframe(
                    1,
                    3.0f
                ),
                    new SimultaneousKeyFrame(
                        2,
                        new NPScaleToLocalX(
                            3,
                            winPopup,
                            1.2f,
                            0.8f,
                            Ease.EaseOutElastic
                        ),
                        new NPScaleToLocalY(
                            4,
                            winPopup,
                            1.2f,
                            0.8f,
                            Ease.EaseOutElastic
                        )
                    ),
                new SequenceKeyFrame(
                    3,
                    specialCollectKeyFrames.ToArray()
                )
            );
        }
        else
        {
            // The popup grows with an elastic ease after a 3 s delay.
            winLosePopupSeqKeyFrame = new SequenceKeyFrame(
                0,
                new DelayKeyframe(
                    1,
                    3.0f
                ),
                    new SimultaneousKeyFrame(
                        2,
                        new NPScaleToLocalX(
                            3,
                            winPopup,
                            1.2f,
                            0.8f,
                            Ease.EaseOutElastic
                        ),
                        new NPScaleToLocalY(
                            4,
                            winPopup,
                            1.2f,
                            0.8f,
                            Ease.EaseOutElastic
                        )
                    )
            );
        }
        Animate.Instance.StartKeyFrame(winLosePopupSeqKeyFrame);

        if (TraceCollider.Instance.IsDisabled())
        {
            TraceCollider.Instance.EnableInput();
        }
    }

    public void DisplayLosePopup(int id, object param)
    {
        // In multiplayer the win popup is shown instead.
        if (ProgressManager.Instance.IsMultiplayer)
        {
            DisplayWinPopup(10015, null);
            return;
        }

        gameState = GameState.End;

        losePopup.gameObject.SetActive(true);

        loseTotalScoreSprite.Text = Localization.current["M_TotalScore"] + " " + scoreToSave.ToString();
        loseAccuracy.Text = Localization.current["M_Accuracy"] + " " + Mathf.Clamp(Mathf.RoundToInt(
            (float)caughtNoteAmount / (float)releasedNoteAmount * 100.0f), 0, 100);
        loseComboAmount.Text = Localization.current["M_ComboAmount"] + " " + bonusAmount.ToString();

        for (int i = 0; i < starCountToSave; i++)
        {
            losePopupStars[i].gameObject.SetActive(true);
        }

        winLosePopupSeqKeyFrame = new SequenceKeyFrame(
            0,
            new DelayKeyframe(
                1,
                3.0f
            ),
                new SimultaneousKeyFrame(
                    2,
                    new NPScaleToLocalX(
                        3,
                        losePopup,
                        1.2f,
                        0.8f,
                        Ease.EaseOutElastic
                    ),
                    new NPScaleToLocalY(
                        4,
                        losePopup,
                        1.2f,
                        0.8f,
                        Ease.EaseOutElastic
                    )
                )
        );
        Animate.Instance.StartKeyFrame(winLosePopupSeqKeyFrame);

        if (TraceCollider.Instance.IsDisabled())
        {
            TraceCollider.Instance.EnableInput();
        }
    }

    #endregion

    /// <summary>
    /// If the player is ahead (over 0.5), or in multiplayer, the special event prompt bounces in
    /// and stays for the difficulty's eventDisplayTime. It then hides without releasing the attack,
    /// and LateUpdate can fire the attack while it is up. Otherwise, in single player, the opponent
    /// (figure2) attacks figure1.
    /// </summary>
    void GenerateEventOnePlayer(float advantage = -1)
    {
        if (advantage < 0)
        {
            advantage = advantagePercent;
        }

        bool weWon = true;

        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
        }
        else
        {
            weWon = advantage > 0.5;
        }

        if (weWon)
        {
            specialEventSeqKeyFrame = new SequenceKeyFrame(
                0,
                new SimultaneousKeyFrame(
                    1,
                    new ScaleToLocalX(
                        2,
                        specialsEvents[specialEventIdx],
                        1.00f,
                        0.50f,
                        Ease.EaseOutBounce
                    ),
                    new ScaleToLocalY(
                        3,
                        specialsEvents[specialEventIdx],
                        1.00f,
                        0.50f,
                        Ease.EaseOutBounce
                    )
                ),
                new DelayKeyframe(
                    4,
                    eventDisplayTime[(int)ProgressManager.Instance.Difficulty]
                ),
                new InvokeDelagate(
                    5,
                    HideEvent,
                    false
                )
            );
            Animate.Instance.StartKeyFrame(specialEventSeqKeyFrame);
            specialEventGenerated = true;
        }
        else
        {
            if (!ProgressManager.Instance.IsMultiplayerGameMode && figure1 != null && figure2 != null)
            {
                StartCoroutine(FigureSpecialCoroutine(figure2, figure1));
            }
        }
    }

    /// <summary>
    /// releaseSpecial is a bool. Only LateUpdate passes true, which adds 1000 points and starts the
    /// player's attack.
    /// </summary>
    void HideEvent(int id, object releaseSpecial)
    {
        specialEventGenerated = false;

        specialsEvents[specialEventIdx].localScale = new Vector3(0.0f, 0.0f, 1.0f);

        if ((bool)releaseSpecial)
        {
            HideEventOnePlayer();
        }
    }

    public void ServerAttack()
    {
        StartCoroutine(FigureSpecialCoroutine(figure1, figure2));
    }

    public void ClientAttack()
    {
        StartCoroutine(FigureSpecialCoroutine(figure2, figure1));
    }

    void HideEventOnePlayer()
    {
        ScoreEmitter.Instance.IncreaseTotalScore(1000);

        if (ProgressManager.Instance.IsMultiplayerGameMode)
        {
        }
        else
        {
            if (figure1 != null && figure2 != null)
            {
                StartCoroutine(FigureSpecialCoroutine(figure1, figure2));
            }
        }
    }

    void HideEventTwoPlayers()
    {

    }

    /// <summary>
    /// Shows the current special background, disables the camera named 2DCamera (the last one
    /// found) while the attacker's animation and then the victim's play in turn, and afterwards
    /// moves to the next background, wrapping to 0.
    /// </summary>
    IEnumerator FigureSpecialCoroutine(BaseFigure attacker, BaseFigure victim)
    {
        specialBackgroungs[currentSpecialBackground].gameObject.SetActive(true);
        specialBackgroungs[currentSpecialBackground].animation.Play();

        Camera cam = null;
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            if (Camera.allCameras[i].name.Equals("2DCamera"))
            {
                cam = Camera.allCameras[i];
            }
        }

        if (cam != null)
        {
            cam.enabled = false;
        }

        yield return attacker.StartCoroutine(attacker.ReleaseAttack());

        yield return victim.StartCoroutine(victim.ReleaseHit());

        if (cam != null)
        {
            cam.enabled = true;
        }

        specialBackgroungs[currentSpecialBackground].animation.Stop();
        specialBackgroungs[currentSpecialBackground].gameObject.SetActive(false);
        if (currentSpecialBackground < specialBackgroungs.Length - 1)
        {
            currentSpecialBackground++;
        }
        else
        {
            currentSpecialBackground = 0;
        }
    }

    /// <summary>
    /// Places the pointer between AdvantageBorderMin and AdvantageBorderMax by the clamped percent.
    /// Unless now is set, it moves Time.deltaTime of the remaining gap each frame. The mask is
    /// centred between the pointer and the right border, with a width equal to that distance. For
    /// example, borders -1 and 1 with a percent of 0.75 give a pointer at 0.5 and a mask at 0.75
    /// that is 0.5 wide.
    /// </summary>
    void UpdateAdvantage(bool now = false)
    {
        float advperc = Mathf.Clamp01(advantagePercent);
        float vpos = Mathf.Lerp(AdvantageBorderMin, AdvantageBorderMax, advperc);

        Vector3 v = advantagePointer.localPosition;
        v.x = now ? vpos : Mathf.Lerp(v.x, vpos, Time.deltaTime);
        advantagePointer.localPosition = v;

        float newX = 0.5f * (AdvantageBorderMax + v.x);
        float newSX = (AdvantageBorderMax - v.x);

        v = advantageGreenBarMask.localPosition;
        v.x = newX;
        advantageGreenBarMask.localPosition = v;

        v = advantageGreenBarMask.localScale;
        v.x = newSX;
        advantageGreenBarMask.localScale = v;
    }

    void UpdateMultiplierAdvantage(bool now = false)
    {
        // Reads the bar's fill for the current multiplier value, so multiplierProgressDict needs
        // an entry for every value from 1 to multiplierMaxValue.
        multiplier = multiplierProgressDict[multiplierValue];

        float advperc = Mathf.Clamp01(multiplier);
        float vpos = Mathf.Lerp(MultiplierAdvantageBorderMin, MultiplierAdvantageBorderMax, advperc);

        // multiplierY keeps the eased position between frames, the way the pointer's own x does
        // for the advantage bar.
        multiplierY = now ? vpos : Mathf.Lerp(multiplierY, vpos, Time.deltaTime);
        float newY = 0.5f * (MultiplierAdvantageBorderMax + multiplierY);
        float newSY = (MultiplierAdvantageBorderMax - multiplierY);

        Vector3 v0 = multiplierBarMask.localPosition;
        v0.y = newY;
        multiplierBarMask.localPosition = v0;

        v0 = multiplierBarMask.localScale;
        v0.y = newSY;
        multiplierBarMask.localScale = v0;
    }

    void LateUpdate()
    {
        if (specialEventGenerated)
        {
            // While the prompt is up, the attack fires on the bot, a double tap, Space, or a shake
            // of more than 1 g on any axis.
            if (NoteEmitter.Instance.enableBot || doubleTapRequest || Input.GetKeyDown(KeyCode.Space) || Input.acceleration.x > 1.0f || Input.acceleration.y > 1.0f || Input.acceleration.z > 1.0f)
            {
                ProgressManager.Instance.AnyAttackUsed = true;
                ProgressManager.Instance.AnyAttackUsedEver = true;

                tapCount = 0;
                tapTime = 0;
                tapState = 0;
                doubleTapRequest = false;

                HideEvent(5, true);
            }
        }
        // The request is cleared every frame, so a double tap made outside the prompt is dropped.
        doubleTapRequest = false;

        UpdateAdvantage();
        UpdateMultiplierAdvantage();

        // Escape toggles pause through the same path as the button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlayPauseButtonAction();
        }
    }

    /// <summary>
    /// Once set, PauseGameNow does nothing and OnDisconnected does not run again.
    /// </summary>
    bool isDisconnected = false;

    /// <summary>
    /// Freezes time, hides the other popups, shows the disconnected popup at full scale, stops the
    /// music and hides the fade.
    /// </summary>
    public void OnDisconnected()
    {
        if (isDisconnected)
            return;

        isDisconnected = true;

        if (TraceCollider.Instance.IsDisabled())
        {
            TraceCollider.Instance.EnableInput();
        }

        Time.timeScale = 0;
        playPauseButton.gameObject.SetActive(false);
        pausePopup.gameObject.SetActive(false);
        winPopup.gameObject.SetActive(false);
        losePopup.gameObject.SetActive(false);
        disconnectedPopup.localScale = Vector3.one;

        if (NoteEmitter.Instance != null && NoteEmitter.Instance.musicAudioSource != null)
        {
            NoteEmitter.Instance.musicAudioSource.Stop();
        }
        ProgressManager.Instance.fadeRenderer.enabled = false;
    }

    /// <summary>
    /// Warmup lasts until StartGame. End is set once the statistics are shown.
    /// </summary>
    public enum GameState
    {
        Warmup,
        Play,
        Pause,
        End
    }
}
