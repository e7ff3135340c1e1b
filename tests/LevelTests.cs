/*
 * Builds the Austria level on its own through Load, with an optional chart put in place before the
 * first frame. Notes are then placed with the emitter's Release...Now calls after choosing a path
 * with Queue. Touches go to the key objects as mouse messages, and results are read from GameGUI's
 * score text and advantage and from the emitter's note pools. Play adds a difficulty and runs to
 * the playing state for the tests of GameGUI's timed popups, which compare the scene clock, the
 * music time and scales.
 */
using System;
using UnityEngine;
using Xunit;

// A level scene as the host loads it: chart notes released by NoteEmitter, caught on the Piano's
// keys, scored into GameGUI.
public class LevelTests : EngineTest
{
    /// <summary>
    /// Set by Load, which each test that uses them calls first.
    /// </summary>
    NoteEmitter emitter;
    GameGUI gui;

    /// <summary>
    /// Passing T to a release makes the note due at once, so a press right after it is perfect. As
    /// the tests below show, T + 0.07 makes the press late and T - 0.2 makes it early.
    /// </summary>
    float T
    {
        get { return emitter.noteBezierTime; }
    }

    /// <summary>
    /// Stays null until the first score, which the miss tests assert.
    /// </summary>
    string Score
    {
        get { return gui.totalScoreSpriteText.Text; }
    }

    // Loads the level as the menu does; a given chart takes the place of the scene's before the
    // level starts.
    void Load(params CommandData[] chart)
    {
        Localization.Instance.ToString();
        // The same selection the menu makes, so the scene builds as it would in a real start.
        ProgressManager.Instance.SelectLevel(Level.Austria, LevelStage.Versus);
        string scene = ProgressManager.LevelScenePrefix + Level.Austria;
        Engine.RegisterScene(scene, () => LevelScene.Build(Level.Austria));
        Engine.Load(scene);
        emitter = UnityEngine.Object.FindObjectOfType<NoteEmitter>();
        // With no chart given, the scene's own chart stays.
        if (chart.Length > 0)
            emitter.normalContainer.data = chart;
        // The step runs after the swap, so the level starts on the given chart.
        Engine.Step();
        gui = GameGUI.Instance;
    }

    void RunToMusicTime(float time)
    {
        // Capped at 1000 steps so the loop ends even if the music never reaches the time.
        for (int i = 0; i < 1000 && emitter.musicAudioSource.time < time; i++)
            Engine.Step();
    }

    static void Touch(string name, string message)
    {
        Engine.Find(name).SendMessage(message);
    }

    static void Press(int key)
    {
        Touch("Key" + key, "OnMouseDown");
    }

    static void Release(int key)
    {
        Touch("Key" + key, "OnMouseUp");
    }

    void Queue(int path)
    {
        // The next released note takes this path.
        emitter.ChangeReleaseNotePathNow(path);
    }

    static CommandData Chart(Command cmd, float time, int path)
    {
        return new CommandData { cmd = cmd, time = time, path = path };
    }

    [Fact]
    public void AChartNotePressedAtItsPerfectMomentScoresAndRaisesTheAdvantage()
    {
        // One note on path 3 at 0.5 s, and the end of the music at 3 s.
        Load(Chart(Command.NormalNote, 0.5f, 3), Chart(Command.EndMusic, 3f, 0));
        RunToMusicTime(0.5f + T);
        Press(3);

        Assert.Equal("100", Score);
        Assert.True(gui.advantagePercent > 0.5f);
        // The caught note is back in its pool: no black note is still in use.
        Assert.DoesNotContain(emitter.normalBlackNotes, n => n.InUse);

        // The end of the music shows the statistics: every released note caught.
        Engine.Run(6f);
        Assert.Equal(Localization.current["M_Accuracy"] + " 100", gui.winAccuracy.Text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AChartNoteLetPassIsMissedAndLowersTheAdvantage()
    {
        Load(Chart(Command.NormalNote, 0.5f, 2), Chart(Command.EndMusic, 3f, 0));
        // 0.2 s past the perfect moment the note has passed. The late press scores nothing, and
        // the advantage falls below its starting half.
        RunToMusicTime(0.5f + T + 0.2f);
        Press(2);

        Assert.Null(Score);
        Assert.True(gui.advantagePercent < 0.5f);
        Assert.DoesNotContain(emitter.normalWhiteNotes, n => n.InUse);
        Engine.Run(6f);
        Assert.Equal(Localization.current["M_Accuracy"] + " 0", gui.loseAccuracy.Text);
    }

    [Fact]
    public void ALatePressScoresLessAndAnEarlyOneNothing()
    {
        Load();
        // T + 0.07 is 70 ms late, so the press scores 40 rather than 100.
        Queue(0);
        emitter.ReleaseNormalNoteNow(T + 0.07f);
        Press(0);
        Assert.Equal("40", Score);

        Queue(0);
        // 0.2 s early the press scores nothing, and the total stays at 40.
        emitter.ReleaseNormalNoteNow(T - 0.2f);
        Press(0);
        Assert.Equal("40", Score);
    }

    [Fact]
    public void ADoubleNoteNeedsBothKeys()
    {
        Load();
        Queue(2);
        // A double note on path 2 also takes path 3. The first key alone scores nothing, and the
        // second completes the note for 100.
        emitter.ReleaseDoubleNoteNow(T);
        Press(2);
        Assert.Null(Score);
        Press(3);
        Assert.Equal("100", Score);
    }

    [Fact]
    public void ALongNoteHeldToItsEndIsCaughtAndLetGoEarlyIsMissed()
    {
        Load();
        Queue(0);
        // A 500 ms long note held 0.55 s, past its end, so the release changes nothing.
        emitter.ReleaseLongNoteNow(500f, T);
        Press(0);
        Engine.Run(0.55f);
        float advantage = gui.advantagePercent;
        Release(0);
        Assert.Equal(advantage, gui.advantagePercent);

        Queue(0);
        emitter.ReleaseLongNoteNow(500f, T);
        Press(0);
        // Let go after one step, the note is missed and the advantage falls, while the score stays
        // at 200.
        Engine.Step();
        advantage = gui.advantagePercent;
        Release(0);
        Assert.True(gui.advantagePercent < advantage);
        Assert.Equal("200", Score);
    }

    [Fact]
    public void EveryPressOnAComboNoteWhileItLastsScores()
    {
        Load();
        Queue(1);
        // Three presses 0.1 s apart, all within the combo's 500 ms, each score 100, for a total of
        // 300.
        emitter.ReleaseComboNoteNow(500f, T);
        for (int i = 0; i < 3; i++)
        {
            Press(1);
            Release(1);
            Engine.Run(0.1f);
        }
        Assert.Equal("300", Score);

        // After a second the combo has ended and returned to its pool, with the advantage still
        // above half.
        Engine.Run(1f);
        Assert.DoesNotContain(emitter.comboBlackNotes, n => n.InUse);
        Assert.True(gui.advantagePercent > 0.5f);
    }

    [Fact]
    public void ASlideNoteIsCaughtDraggedItsWayAndMissedLetGo()
    {
        Load();
        Queue(2);
        emitter.ReleaseSlideNoteNow((int)Enums.NoteSlideDirection.Left, T);
        // Left slide: starting from x 100, a drag to 150 goes the wrong way and scores nothing.
        // Back to 60, left of the start, it catches the note for 100.
        Input.mousePosition = new Vector3(100, 0);
        Press(2);
        Input.mousePosition = new Vector3(150, 0);
        Touch("Key2", "OnMouseDrag");
        Assert.Null(Score);
        Input.mousePosition = new Vector3(60, 0);
        Touch("Key2", "OnMouseDrag");
        Assert.Equal("100", Score);

        Queue(4);
        emitter.ReleaseSlideNoteNow((int)Enums.NoteSlideDirection.Right, T);
        // A right slide released with no drag is missed.
        Press(4);
        float advantage = gui.advantagePercent;
        Release(4);
        Assert.True(gui.advantagePercent < advantage);
    }

    [Fact]
    public void ABonusNoteGivesItsScoreWhenTouchedElseItGoes()
    {
        Load();
        // A bonus note worth 500: touched, it adds 500 and is counted once.
        emitter.ReleaseBonusNote(new Vector3(1, 2), 500);
        Touch("BonusNote", "OnMouseDown");
        Assert.Equal("500", Score);
        Assert.Equal(1, ScoreEmitter.Instance.bonusCount);

        emitter.ReleaseBonusNote(new Vector3(1, 2), 500);
        // Left alone, it is gone after T + 0.1 s and the advantage stays at 0.5.
        Engine.Run(T + 0.1f);
        Assert.Null(Engine.Find("BonusNote"));
        Assert.Equal(0.5f, gui.advantagePercent);
    }

    [Fact]
    public void AFullPoolDropsTheNoteAndTheNextReleaseTakesItsOwnPath()
    {
        Load();
        // Fills every white note on path 0. The note queued for path 2 after that finds no free
        // one and is dropped.
        for (int i = 0; i < emitter.normalWhiteNotes.Length; i++)
        {
            Queue(0);
            emitter.ReleaseNormalNoteNow(T);
        }
        Queue(2);
        emitter.ReleaseNormalNoteNow(T);

        // Pressing path 0 catches one note. The next release goes to path 4, its own queued path,
        // not to path 2, and the two catches give 200.
        Press(0);
        Queue(4);
        emitter.ReleaseNormalNoteNow(T);
        Press(4);
        Assert.Equal("200", Score);
    }

    [Fact]
    public void APauseCommandFromTheOtherPlayerPausesTheLevel()
    {
        Load();
        // After 1.5 s the level is playing. A Pause command from the network then pauses it at
        // once, stopping both time and the music.
        Engine.Run(1.5f);
        Assert.Equal(GameGUI.GameState.Play, gui.gameState);

        Multiplayer.Instance.OnNetworkCommand(MultiplayerCommandData.CreateCommand(Multiplayer.NetworkCommand.Pause));

        Assert.Equal(GameGUI.GameState.Pause, gui.gameState);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(emitter.musicAudioSource.isPlaying);
    }

    [Fact]
    public void SmoothRandomChangesLittleBetweenNearTimesAndDiffersByAxis()
    {
        // Across one step both values move by less than 0.05, and the vector's axes differ. After
        // 3 s more the value has moved by more than 0.05.
        Engine.Run(1f);
        float get = SmoothRandom.Get(10000f);
        Vector3 v = SmoothRandom.GetVector3(100f);
        Engine.Step();
        Assert.True(Math.Abs(SmoothRandom.Get(10000f) - get) < 0.05f);
        Assert.True((SmoothRandom.GetVector3(100f) - v).magnitude < 0.05f);
        Assert.NotEqual(v.x, v.y);

        Engine.Run(3f);
        Assert.True(Math.Abs(SmoothRandom.Get(10000f) - get) > 0.05f);
    }

    // Animate's keyframes as GameGUI runs them: the pause popup, the win sequence, the special
    // event; the level played at a difficulty, with the scene's bot off.
    void Play(Difficulty difficulty)
    {
        // The difficulty is set before the scene builds.
        ProgressManager.Instance.Difficulty = difficulty;
        Load();
        Engine.Run(1.5f);
    }

    [Fact]
    public void ThePausePopupScalesOnUnscaledTimeAndResumeGoesOnFromWhereTheMusicStopped()
    {
        Play(Difficulty.Easy);
        float music = emitter.musicAudioSource.time;
        float time = Time.time;
        Assert.True(emitter.musicAudioSource.isPlaying);

        // A tap opens the pause popup with time stopped. The popup still reaches scale 1.2 within
        // a second, so it runs on unscaled time, while Time.time and the music time stay put.
        Touch("PauseButton", "OnMouseDown");
        Touch("PauseButton", "OnMouseUp");
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(1f);
        Assert.Equal(1.2f, gui.pausePopup.localScale.x, 3);
        Assert.Equal(1.2f, gui.pausePopup.localScale.y, 3);
        Assert.Equal(time, Time.time);
        Assert.Equal(music, emitter.musicAudioSource.time);

        // A second tap closes it. At 0.25 s time is still stopped; by 0.75 s the popup is gone,
        // time runs, and the music has moved on by 0.1 to 0.3 s.
        Touch("PauseButton", "OnMouseDown");
        Touch("PauseButton", "OnMouseUp");
        Engine.Run(0.25f);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(0.5f);
        Assert.Equal(0f, gui.pausePopup.localScale.x, 3);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(emitter.musicAudioSource.isPlaying);
        Assert.InRange(emitter.musicAudioSource.time, music + 0.1f, music + 0.3f);

        // Losing the app's focus stops the music at once; Escape resumes it from the same sample.
        music = emitter.musicAudioSource.time;
        // Losing focus pauses at once, with the popup already at full size and no animation.
        Engine.Broadcast("OnApplicationFocus", false);
        Assert.Equal(GameGUI.GameState.Pause, gui.gameState);
        Assert.False(emitter.musicAudioSource.isPlaying);
        Assert.Equal(1f, gui.pausePopup.localScale.x);
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        Assert.Equal(GameGUI.GameState.Play, gui.gameState);
        Assert.InRange(emitter.musicAudioSource.time, music + 0.3f, music + 0.6f);
    }

    [Fact]
    public void AWonLevelRunsTheWholeWinSequenceToThePopupWithItsStars()
    {
        Play(Difficulty.Normal);
        // The maximum score is 1000, with 500 scored before the finish.
        emitter.maxScoreValue[(int)Difficulty.Normal] = 1000;
        ScoreEmitter.Instance.IncreaseTotalScore(500);

        emitter.CheatFinish(0.8f);
        // The win fades out first. By 4.2 s the winning figure shows, the fade is gone and the
        // popup is at scale 0. 4 s later the popup is at 1.2 with two of three stars, and 750 is
        // saved.
        Engine.Run(1.2f);
        Assert.True(ProgressManager.Instance.IsFaded);
        Assert.False(gui.winChopin.activeSelf);
        Engine.Run(3f);
        Assert.True(gui.winChopin.activeSelf);
        Assert.False(ProgressManager.Instance.IsFaded);
        Assert.Equal(0f, gui.winPopup.localScale.x);
        Engine.Run(4f);
        Assert.Equal(1.2f, gui.winPopup.localScale.x, 3);
        Assert.True(gui.winPopupStars[1].gameObject.activeSelf);
        Assert.False(gui.winPopupStars[2].gameObject.activeSelf);
        Assert.False(gui.loseChopin.activeSelf);
        Assert.Equal(750, ProgressManager.Instance.GetLevelResults(Difficulty.Normal, Level.Austria).score);
    }

    [Fact]
    public void ASpecialEventShowsForItsDifficultysTimeThenHidesOrLeadsToAnAttack()
    {
        Play(Difficulty.Hard);
        Assert.Equal(0f, gui.specialsEvents[0].localScale.x);
        // The event is raised with the advantage set to 0.6.
        gui.advantagePercent = 0.6f;
        emitter.ReleaseSpecialAttack();
        // On Hard the event grows in by 0.6 s, is still up at 2.4 s and is gone by 2.7 s, with no
        // score added.
        Engine.Run(0.6f);
        Assert.Equal(1f, gui.specialsEvents[0].localScale.x, 3);
        Engine.Run(1.8f);
        Assert.Equal(1f, gui.specialsEvents[0].localScale.y, 3);
        Engine.Run(0.3f);
        Assert.Equal(0f, gui.specialsEvents[0].localScale.x);
        Assert.Equal("0", gui.totalScoreSpriteText.Text ?? "0");

        emitter.ReleaseSpecialAttack();
        Engine.Run(0.6f);
        // Space within the window triggers the attack: the event hides, 1000 points are added, the
        // attack is recorded and its background shows.
        Input.PressKey(KeyCode.Space);
        Engine.Step();
        Assert.Equal(0f, gui.specialsEvents[0].localScale.x);
        Assert.Equal("1000", gui.totalScoreSpriteText.Text);
        Assert.True(ProgressManager.Instance.AnyAttackUsedEver);
        Assert.True(gui.specialBackgroungs[0].gameObject.activeSelf);

        // A double tap: two fingers down together, up, and down together again.
        Engine.Run(3f);
        // The advantage is set again before the third event.
        gui.advantagePercent = 0.6f;
        emitter.ReleaseSpecialAttack();
        Engine.Run(0.6f);
        // Down, down, up, up is one two-finger tap. A single down after it is not enough, so the
        // event stays.
        foreach (string message in new[] { "OnMouseDown", "OnMouseDown", "OnMouseUp", "OnMouseUp", "OnMouseDown" })
            Touch("TapTap", message);
        Assert.Equal(1f, gui.specialsEvents[0].localScale.x, 3);
        // A second finger down completes the second two-finger touch, and the attack scores
        // another 1000.
        Touch("TapTap", "OnMouseDown");
        Engine.Step();
        Assert.Equal("2000", gui.totalScoreSpriteText.Text);
    }
}
