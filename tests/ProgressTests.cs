/*
 * Tests ProgressManager's saved progress and its stage loading. ProgressTests gets its manager
 * from Fresh, which resets the engine and initializes the singleton again. Calling Fresh twice in
 * one test therefore shows which values come back from the save in that test's own folder.
 * StageTests registers the menu scene and one level scene per chapter so that LoadNextStage has
 * scenes to load. Its Load helper sets the mode, picks a level and stage, then runs one engine
 * step before reading the loaded scene name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
    static ProgressManager Fresh()
    {
        Engine.Reset();
        ProgressManager.Instance.Initialize();
        return ProgressManager.Instance;
    }

    [Fact]
    public void ANewSaveHasNoDiamondsOnlyTheFirstChapterAndTheSystemLanguage()
    {
        // The system language is set before Fresh because a new save takes its language from it at
        // initialization.
        Application.systemLanguage = SystemLanguage.German;
        ProgressManager pm = Fresh();
        Assert.Equal(0, pm.GetGameDiamond());
        Assert.True(pm.IsSceneEnabled(Level.Poland));
        Assert.False(pm.IsSceneEnabled(Level.Austria));
        Assert.False(pm.IsSceneEnabled(Level.Austria, Difficulty.Easy));
        Assert.Equal(Localization.LanguageID.German, pm.LanguageID);
        Assert.Equal(Level.Poland, pm.LastRunningState);
    }

    [Fact]
    public void AChapterFinishedAtHardOpensTheNextUpToHard()
    {
        ProgressManager pm = Fresh();
        // Finishing Poland on Hard opens Austria for Easy through Hard but not Chopin. Unlocking
        // reaches up to the finished difficulty and no further.
        pm.SetLevelResults(Difficulty.Hard, Level.Poland, true, 1000, 2);
        Assert.True(pm.IsSceneEnabled(Level.Austria));
        Assert.True(pm.IsSceneEnabled(Level.Austria, Difficulty.Easy));
        Assert.True(pm.IsSceneEnabled(Level.Austria, Difficulty.Hard));
        Assert.False(pm.IsSceneEnabled(Level.Austria, Difficulty.Chopin));
        Assert.False(pm.IsSceneEnabled(Level.Chapter3));
        // The Hard finish also counts for Normal, which reports one finished level, while Chopin
        // reports none.
        Assert.Equal(1, pm.GetFinishedLevel(Difficulty.Normal));
        Assert.Equal(0, pm.GetFinishedLevel(Difficulty.Chopin));
        Assert.Equal(Level.Austria, pm.LastRunningState);
    }

    [Fact]
    public void ALowerScoreOrALostReplayKeepsTheBestResult()
    {
        ProgressManager pm = Fresh();
        pm.SetLevelResults(Difficulty.Normal, Level.Poland, true, 1000, 3);
        // The lost run with 400 points and one star overwrites neither the 1000 score, the three
        // stars nor the unlock.
        pm.SetLevelResults(Difficulty.Normal, Level.Poland, false, 400, 1);
        Assert.Equal(1000, pm.GetLevelResults(Difficulty.Normal, Level.Poland).score);
        Assert.Equal(3, pm.GetLevelStarsCount(Difficulty.Normal, Level.Poland));
        Assert.True(pm.IsSceneEnabled(Level.Austria, Difficulty.Normal));
        // The lost Easy run at 1500 is what GetLevelBestResult(0) reports, so this best score
        // takes a loss into account.
        pm.SetLevelResults(Difficulty.Easy, Level.Poland, false, 1500, 1);
        Assert.Equal(1500, pm.GetLevelBestResult(0));
    }

    [Fact]
    public void AFreshManagerReadsEverythingBackFromTheFile()
    {
        ProgressManager pm = Fresh();
        pm.SaveGameDiamond(11, false);
        pm.SetLevelResults(Difficulty.Chopin, Level.Poland, true, 777, 2);
        pm.LanguageID = Localization.LanguageID.Polish;
        pm.LanguageForced = true;
        pm.SocialServicesAutoLogin = false;
        pm.AnyAttackUsedEver = true;
        pm.SaveDifficulty = Difficulty.Hard;

        // A second Fresh in the same test reads from the file written above, so every value
        // asserted below must have been saved.
        pm = Fresh();
        Assert.Equal(11, pm.GetGameDiamond());
        Assert.Equal(777, pm.GetLevelResults(Difficulty.Chopin, Level.Poland).score);
        Assert.True(pm.IsSceneEnabled(Level.Austria, Difficulty.Chopin));
        Assert.Equal(Localization.LanguageID.Polish, pm.LanguageID);
        Assert.True(pm.LanguageForced);
        Assert.False(pm.SocialServicesAutoLogin);
        Assert.True(pm.AnyAttackUsedEver);
        // This flag was never set and must stay false, which shows it is stored apart from
        // AnyAttackUsedEver.
        Assert.False(pm.AnyCutsceneWatchedEver);
        Assert.Equal(Level.Austria, pm.LastRunningState);
        Assert.Equal(Difficulty.Hard, pm.SaveDifficulty);
    }
}

public class StageTests : EngineTest
{
    public StageTests()
    {
        // Empty scene actions are enough here, since only the loaded scene's name is checked.
        Engine.RegisterScene(ProgressManager.MenuScene, () => { });
        foreach (Level level in new[] { Level.Poland, Level.Austria, Level.Chapter3 })
        {
            Engine.RegisterScene(ProgressManager.LevelScenePrefix + level, () => { });
        }
    }

    static string Load(GameMode mode, Level level, LevelStage stage)
    {
        ProgressManager.Instance.SetGameMode(mode);
        ProgressManager.Instance.SelectLevel(level, stage);
        ProgressManager.Instance.LoadNextStage();
        Engine.Step();
        return Engine.loadedScene;
    }

    [Fact]
    public void VersusLoadsTheChaptersLevelSceneAndTheCampaignRecordsIt()
    {
        ProgressManager.Instance.Difficulty = Difficulty.Hard;
        // The expected name shows LevelScenePrefix followed by the level. A Campaign load also
        // records the chapter and the current difficulty.
        Assert.Equal("02_Level_Chapter3", Load(GameMode.Campaign, Level.Chapter3, LevelStage.Versus));
        Assert.Equal(Level.Chapter3, ProgressManager.Instance.LastRunningState);
        Assert.Equal(Difficulty.Hard, ProgressManager.Instance.SaveDifficulty);
        // A SingleChapter load still finds its scene but leaves LastRunningState at Chapter3.
        Assert.Equal("02_Level_Austria", Load(GameMode.SingleChapter, Level.Austria, LevelStage.Versus));
        Assert.Equal(Level.Chapter3, ProgressManager.Instance.LastRunningState);
    }

    [Fact]
    public void AMovieInMovieModeReturnsToTheMenuAndMarksTheCutsceneWatched()
    {
        // With a request pending, the end of the movie shows an interstitial and clears the
        // request.
        ProgressManager.advertisementRequest = true;
        Assert.Equal(ProgressManager.MenuScene, Load(GameMode.Movie, Level.Austria, LevelStage.Intro));
        Assert.Contains(Debug.lines, l => l.Contains("Movie played: Austria_Intro"));
        Assert.Contains(Debug.lines, l => l.Contains("Interstitial shown"));
        Assert.False(ProgressManager.advertisementRequest);
        Assert.True(ProgressManager.Instance.AnyCutsceneWatched);
        Assert.True(ProgressManager.Instance.AnyCutsceneWatchedEver);
    }

    [Fact]
    public void AfterEachMovieTheModeChoosesWhatFollows()
    {
        // In Campaign, Austria's outro leads to Chapter3's intro movie and then Chapter3's level.
        // After the Boss ending it returns to the menu.
        Assert.Equal("02_Level_Chapter3", Load(GameMode.Campaign, Level.Austria, LevelStage.Outro));
        Assert.Contains(Debug.lines, l => l.Contains("Movie played: Chapter3_Intro"));
        Assert.Equal(ProgressManager.MenuScene, Load(GameMode.Campaign, Level.Boss, LevelStage.Ending));
        Assert.Equal("02_Level_Poland", Load(GameMode.SingleChapter, Level.Poland, LevelStage.Intro));
    }

    [Fact]
    public void FadeOutCallsItsCallbackOnceWhenOpaque()
    {
        int calls = 0;
        bool fadedAtCall = false;
        // A time scale of zero checks that the fade still advances while game time is stopped.
        Time.timeScale = 0;
        ProgressManager.Instance.FadeOut(() => { calls++; fadedAtCall = ProgressManager.Instance.IsFaded; }, 0.5f);
        Assert.True(ProgressManager.Instance.inProgress);
        Engine.Run(1f);
        Assert.Equal(1, calls);
        Assert.True(fadedAtCall);
        Assert.False(ProgressManager.Instance.inProgress);
    }

    [Fact]
    public void APaidAdsRemovalIsSavedAndReadBack()
    {
        // With billing set to succeed, rebuilding the manager shows the purchase was saved to the
        // file.
        Services.BillingService.paid = true;
        ProgressManager.Instance.BuyAdsRemove();
        Engine.Reset();
        ProgressManager.Instance.Initialize();
        Assert.False(ProgressManager.Instance.ShowAdvertisement);
    }
}
