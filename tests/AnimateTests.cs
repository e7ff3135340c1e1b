using UnityEngine;
using Xunit;

// Animate's keyframes as GameGUI runs them: the pause popup, the win sequence, the special event.
public class AnimateTests : EngineTest
{
    NoteEmitter emitter;
    GameGUI gui;

    void Load(Difficulty difficulty)
    {
        Localization.Instance.ToString();
        ProgressManager.Instance.Difficulty = difficulty;
        ProgressManager.Instance.SetGameMode(GameMode.SingleChapter);
        ProgressManager.Instance.SelectLevel(Level.Austria, LevelStage.Versus);
        string scene = ProgressManager.LevelScenePrefix + Level.Austria;
        Engine.RegisterScene(scene, () => LevelScene.Build(Level.Austria));
        Engine.Load(scene);
        emitter = Object.FindObjectOfType<NoteEmitter>();
        emitter.enableBot = false;
        Engine.Run(1.5f);
        gui = GameGUI.Instance;
    }

    static void Touch(string name)
    {
        Engine.Find(name).SendMessage("OnMouseDown");
        Engine.Find(name).SendMessage("OnMouseUp");
    }

    [Fact]
    public void ThePausePopupScalesOnUnscaledTimeAndResumeGoesOnFromWhereTheMusicStopped()
    {
        Load(Difficulty.Easy);
        float music = emitter.musicAudioSource.time;
        float time = Time.time;
        Assert.True(emitter.musicAudioSource.isPlaying);

        Touch("PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(1f);
        Assert.Equal(1.2f, gui.pausePopup.localScale.x, 3);
        Assert.Equal(1.2f, gui.pausePopup.localScale.y, 3);
        Assert.Equal(time, Time.time);
        Assert.Equal(music, emitter.musicAudioSource.time);

        Touch("PauseButton");
        Engine.Run(0.25f);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(0.5f);
        Assert.Equal(0f, gui.pausePopup.localScale.x, 3);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(emitter.musicAudioSource.isPlaying);
        Assert.InRange(emitter.musicAudioSource.time, music + 0.1f, music + 0.3f);

        // Losing the app's focus stops the music at once; Escape resumes it from the same sample.
        music = emitter.musicAudioSource.time;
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
        Load(Difficulty.Normal);
        emitter.maxScoreValue[(int)Difficulty.Normal] = 1000;
        ScoreEmitter.Instance.IncreaseTotalScore(500);

        emitter.CheatFinish(0.8f);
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
        Load(Difficulty.Hard);
        gui.advantagePercent = 0.6f;
        emitter.ReleaseSpecialAttack();
        Engine.Run(0.6f);
        Assert.Equal(1f, gui.specialsEvents[0].localScale.x, 3);
        Engine.Run(1.8f);
        Assert.Equal(1f, gui.specialsEvents[0].localScale.y, 3);
        Engine.Run(0.3f);
        Assert.Equal(0f, gui.specialsEvents[0].localScale.x);
        Assert.Equal("0", gui.totalScoreSpriteText.Text ?? "0");

        emitter.ReleaseSpecialAttack();
        Engine.Run(0.6f);
        Input.PressKey(KeyCode.Space);
        Engine.Step();
        Assert.Equal(0f, gui.specialsEvents[0].localScale.x);
        Assert.Equal("1000", gui.totalScoreSpriteText.Text);
        Assert.True(ProgressManager.Instance.AnyAttackUsedEver);
        Assert.True(gui.specialBackgroungs[0].gameObject.activeSelf);
    }
}
