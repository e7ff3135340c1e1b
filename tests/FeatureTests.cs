/*
 * Each test here reaches one game feature, through the host or through a scene built on the spot,
 * and reads the outcome from the loaded scene name, from which named objects can be found, from
 * the captured debug lines and from ProgressManager.Instance. Menu tests start with StartMenu and
 * issue host commands through Do. Progress and diamonds are set directly on the shared
 * ProgressManager before the clicks that depend on them. The parallax, note path and globe tests
 * build their own objects with Engine.Build and move time with Engine.Step or Engine.Run. Waits
 * given to Do add up, so each assertion holds at the total time elapsed so far.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// One test a feature of the game that the other tests leave: each through the scenes as the host
// builds them, or a small scene of the script's own.
public class FeatureTests : HostTest
{
    /// <summary>
    /// Matches a substring anywhere in a line. So "ReportProgress master" does not match
    /// "ReportProgress minormaster", because the text between the two words differs.
    /// </summary>
    static bool Logged(string part)
    {
        return Debug.lines.Any(l => l.Contains(part));
    }

    [Fact]
    public void BootFadesTheLogoInAndOutThenLoadsTheMenu()
    {
        Host.Start();
        Do("wait 1");
        Assert.Equal("00_Preloader", Engine.loadedScene);
        Assert.True(Shown("Designed"));
        Assert.Equal(0f, ProgressManager.Instance.FadeAlpha);
        // Waits add up. After 1 s the preloader shows the logo with no fade. At 3.8 s the fade has
        // begun but the scene is unchanged, and at 4.3 s the menu is loaded.
        Do("wait 2.8");
        Assert.Equal("00_Preloader", Engine.loadedScene);
        Assert.True(ProgressManager.Instance.FadeAlpha > 0f);
        Do("wait 0.5");
        Assert.Equal(ProgressManager.MenuScene, Engine.loadedScene);
    }

    [Fact]
    public void MainMenuShowsItsButtonsFlagAndDiamondsAndSendsEachOn()
    {
        StartMenu();
        MainMenu main = Object.FindObjectOfType<MainMenu>();
        Assert.All(new[] { "PlayButton", "ChapterSelectButton", "CreditsButton", "HelpButton", "LanguageButton", "ExitButton" }, b => Assert.True(Shown(b)));
        // The flag shown is the entry of languages picked by the stored LanguageID.
        Assert.Same(main.languages[ProgressManager.Instance.LanguageID], main.langObject.sprite);
        // A fresh profile shows zero diamonds.
        Assert.Equal("0", main.TxtDiamond.GetComponent<SpriteText>().Text);

        // The leaderboard sprite's gray level follows the sign-in state; the login button toggles it.
        Material gray = main.leaderBoardSprite.renderer.sharedMaterial;
        // The platform begins signed in, so the first login click signs out.
        Assert.True(Platform.Current.Authenticated);
        Do("wait 2");
        Assert.True(gray.GetFloat(Shader.PropertyToID("_gray")) < 0.1f);
        Do("click LoginButton", "wait 2");
        Assert.False(Platform.Current.Authenticated);
        Assert.True(gray.GetFloat(Shader.PropertyToID("_gray")) > 0.9f);
        // The first click signs back in. Each of the other clicks only leaves a debug line,
        // checked below, and the RemoveAds purchase stays unpaid, so its button stays.
        Do("click LoginButton", "click Leaderboards", "click Achievements", "click LanguageButton", "click RemoveAds", "click BuyFrederic");
        Assert.True(Platform.Current.Authenticated);
        Assert.True(Logged("ShowLeaderboardUI") && Logged("ShowAchievementsUI") && Logged("JavaMore") && Logged("OpenURL"));
        Assert.True(Logged("[Billing] Purchase remove_ads: not paid"));
        Assert.True(Shown("RemoveAds"));

        Do("click ChapterSelectButton");
        // From the main menu, the chapter select button opens the difficulty menu at once with
        // Austria selected.
        Assert.Equal(Level.Austria, ChapterSelectDifficultyMenu.SelectedLevel);
        Assert.True(Shown("DifficultyMenu"));
        // This relies on enum order: the loop gives a Normal result to every level from Poland up
        // to Boss inclusive, and the exit report at the end depends on that.
        for (Level level = Level.Poland; level <= Level.Boss; level++)
        {
            ProgressManager.Instance.SetLevelResults(Difficulty.Normal, level, true, 100, 1);
        }
        // The two Escapes return to the main menu. The credits then play their intro movie and
        // reload the menu scene, its second load since boot.
        Do("key Escape", "key Escape", "click CreditsButton");
        Assert.True(Logged("Movie played: MenuCredits_Intro"));
        Assert.Equal(2, Loads(ProgressManager.MenuScene));
        Do("wait 1", "click ExitButton");
        // With every level done on Normal, the exit reports master and minormaster but not
        // majormaster, then logs the exit call.
        Assert.True(Logged("ReportProgress master") && Logged("ReportProgress minormaster") && !Logged("ReportProgress majormaster"));
        Assert.True(Logged("JavaExit"));
    }

    [Fact]
    public void ChapterSelectLocksByProgressAndCountsOnlyPaidDiamonds()
    {
        StartMenu();
        Do("click PlayButton");
        ChapterSelectMenu menu = Object.FindObjectOfType<ChapterSelectMenu>();
        // On a fresh profile only the first chapter is open, and every other button keeps its lock
        // cover.
        Assert.False(menu.LevelButtons[0].UnlockCover.activeSelf);
        Assert.All(menu.LevelButtons.Skip(1), b => Assert.True(b.UnlockCover.activeSelf));
        // Chapter1 is locked, so the click leaves the chapter select menu up.
        Do("click Chapter1");
        Assert.True(Shown("ChapterSelectMenu"));

        // A mall purchase only logs the payment request. The counter stays at 0 until OnPaySucc is
        // called as the billing callback would, and the callback with "3" takes the balance to 24.
        Do("click MallBuy3");
        Assert.True(Logged("Pay(003)"));
        Assert.Equal("0", menu.TxtDiamond.GetComponent<SpriteText>().Text);
        menu.OnPaySucc("3");
        Assert.Equal(24, ProgressManager.Instance.GetGameDiamond());
        Assert.Equal("24", menu.TxtDiamond.GetComponent<SpriteText>().Text);

        // Back from the movie list returns to chapter select, not to the main menu.
        Do("click MovieListButton");
        Assert.True(Shown("MovieSelectMenu"));
        Do("click BackButton");
        Assert.True(Shown("ChapterSelectMenu") && !Shown("MainMenu") && !Shown("MovieSelectMenu"));
        Do("click Chapter0");
        // Chapter0 selects Poland.
        Assert.Equal(Level.Poland, ChapterSelectDifficultyMenu.SelectedLevel);
        Assert.True(Shown("DifficultyMenu"));
        // Each Escape goes back one screen: difficulty menu, then chapter select, then main menu.
        Do("key Escape");
        Assert.True(Shown("ChapterSelectMenu"));
        Do("key Escape");
        Assert.True(Shown("MainMenu") && !Shown("ChapterSelectMenu"));
    }

    [Fact]
    public void DifficultyMenuShowsResultsAndStartsTheChapterOnlyWithEnoughDiamonds()
    {
        StartMenu();
        ProgressManager pm = ProgressManager.Instance;
        // Austria's Easy result, score 500 with 2 stars, is what the Easy row shows, since Austria
        // is the chapter this button selects.
        pm.SetLevelResults(Difficulty.Easy, Level.Poland, true, 100, 1);
        pm.SetLevelResults(Difficulty.Easy, Level.Austria, true, 500, 2);
        Do("click ChapterSelectButton");
        ChapterSelectDifficultyMenu menu = Object.FindObjectOfType<ChapterSelectDifficultyMenu>();
        Assert.Equal("500", menu.difficulty[0].scoreText.Text);
        Assert.Equal(new[] { true, true, false }, menu.difficulty[0].stars.Select(s => s.activeSelf));
        // difficulty[1], the Normal row, is hidden because no Normal result exists yet.
        Assert.False(menu.difficulty[1].root.activeSelf);

        // With no diamonds the Easy click is refused: half a second later the menu scene is still
        // loaded.
        Do("click Easy", "wait 0.5");
        Assert.True(Shown("DifficultyMenu"));
        Assert.Equal(ProgressManager.MenuScene, Engine.loadedScene);

        // The chapter select menu is inactive here, but Scene finds it anyway, and its pay
        // callback gives enough diamonds for Easy.
        Scene<ChapterSelectMenu>().OnPaySucc("1");
        Do("click Easy");
        Assert.Equal(ProgressManager.LevelScenePrefix + Level.Austria, Engine.loadedScene);
        Assert.Equal(GameMode.SingleChapter, pm.gameMode);
        Assert.Equal(Difficulty.Easy, pm.Difficulty);

        // Normal, Hard and Chopin take 3, 5 and 7 diamonds: refused one below, started at the count.
        pm.SetLevelResults(Difficulty.Chopin, Level.Poland, true, 100, 1);
        foreach ((Difficulty difficulty, int cost) in new[] { (Difficulty.Normal, 3), (Difficulty.Hard, 5), (Difficulty.Chopin, 7) })
        {
            // Engine.Load leaves the level scene that the previous pass started.
            Engine.Load(ProgressManager.MenuScene);
            pm.SaveGameDiamond(pm.GetGameDiamond() - cost + 1, true);
            // The difficulty buttons are named after the enum values, so "click " + difficulty
            // presses Normal, Hard or Chopin.
            Do("click ChapterSelectButton", "click " + difficulty, "wait 0.5");
            Assert.Equal(ProgressManager.MenuScene, Engine.loadedScene);
            pm.SaveGameDiamond(1, false);
            Do("click " + difficulty);
            Assert.Equal(ProgressManager.LevelScenePrefix + Level.Austria, Engine.loadedScene);
            Assert.Equal(difficulty, pm.Difficulty);
        }
    }

    [Fact]
    public void PlayMenuStartsANewGameOrContinuesWhereTheIndicatorShows()
    {
        StartMenu();
        ProgressManager pm = ProgressManager.Instance;
        // This saved state makes Continue resume at Argentina on Hard.
        pm.LastRunningState = Level.Argentina;
        pm.SaveDifficulty = Difficulty.Hard;
        PlayMenu play = Scene<PlayMenu>();
        // The play menu is shown by hand, with the main menu hidden, instead of through the Play
        // button.
        Object.FindObjectOfType<MainMenu>().gameObject.SetActive(false);
        play.gameObject.SetActive(true);
        ContinueIndicator indicator = play.GetComponentsInChildren<ContinueIndicator>().Single();
        // The indicator's sprite is the one indexed by the saved level, and of the four difficulty
        // marks only index 2, Hard, is on.
        Assert.Same(indicator.levelSprites[(int)Level.Argentina], indicator.spriteRen.sprite);
        Assert.Equal(new[] { false, false, true, false }, indicator.difficulties.Select(d => d.activeSelf));

        Do("click NewGameButton");
        Assert.True(Shown("DifficultyMenu") && !Shown("PlayMenu"));

        // New Game hid the play menu, so it is shown again before Continue.
        play.gameObject.SetActive(true);
        // Continue plays the saved level's intro movie first, then loads that level in Campaign
        // mode at the saved difficulty.
        Do("click ContinueGameButton");
        Assert.True(Logged("Movie played: Argentina_Intro"));
        Assert.Equal(ProgressManager.LevelScenePrefix + Level.Argentina, Engine.loadedScene);
        Assert.Equal(GameMode.Campaign, pm.gameMode);
        Assert.Equal(Difficulty.Hard, pm.Difficulty);
    }

    [Fact]
    public void MovieListEnablesWhatIsAvailablePlaysItAndReopens()
    {
        StartMenu();
        ProgressManager.Instance.SetLevelResults(Difficulty.Easy, Level.Poland, true, 100, 1);
        Do("click PlayButton", "click MovieListButton");
        BaseButton[] movies = Scene<MovieSelectMenu>().buttonMovies;
        // With only Poland done on Easy, these are the first seven movie buttons whose colliders
        // accept touches.
        Assert.Equal(new[] { true, true, true, false, true, false, false }, movies.Take(7).Select(b => b.collider.enabled));

        // Movie4 plays Austria's intro in Movie mode, then reloads the menu at the movie list
        // rather than the main menu.
        Do("click Movie4", "wait 1");
        Assert.True(Logged("Movie played: Austria_Intro"));
        Assert.Equal(GameMode.Movie, ProgressManager.Instance.gameMode);
        Assert.Equal(2, Loads(ProgressManager.MenuScene));
        Assert.True(Shown("MovieSelectMenu") && !Shown("MainMenu"));
    }

    [Fact]
    public void MovieTesterLoadsTheChosenStageInMovieMode()
    {
        StartMenu();
        // Build adds the tester to the current menu scene. The short waits let it draw its GUI
        // before the Austria/Versus button is pressed, and then let it load the chosen level.
        Engine.Build(() => Add<MovieTester>("MovieTester"));
        Do("wait 0.1");
        GUILayout.Press("Austria/Versus");
        Do("wait 0.1");
        Assert.Equal(ProgressManager.LevelScenePrefix + Level.Austria, Engine.loadedScene);
        Assert.Equal(GameMode.Movie, ProgressManager.Instance.gameMode);
    }

    [Fact]
    public void ParallaxKeepsTheCameraInSizedBoundsAndPlansInProportion()
    {
        ParallaxScene scene = null;
        Engine.Build(() =>
        {
            scene = Add<ParallaxScene>("Parallax");
            scene.gameObject.AddComponent<Animation>();
            scene.sceneCamera = Add<Camera>("Camera", scene.transform);
            scene.sceneCameraTransform = scene.sceneCamera.transform;
            scene.sceneCamera.orthographicSize = 7.5f;
            // Starting far outside the bounds makes the clamp visible after a single step.
            scene.sceneCamera.transform.localPosition = new Vector3(100, 0);
            scene.sceneCameraSize = new ParallaxScene.FloatMinMax { minValue = 5, maxValue = 10 };
            scene.sceneCameraPositionMinSize = new ParallaxScene.Vector2MinMax { minValue = new Vector2(-10, -5), maxValue = new Vector2(10, 5) };
            scene.sceneCameraPositionMaxSize = new ParallaxScene.Vector2MinMax { minValue = new Vector2(-5, -2), maxValue = new Vector2(5, 2) };
            scene.planList = new System.Collections.Generic.List<ParallaxScene.Plan>
            {
                new ParallaxScene.Plan { transform = Node("Plan").transform, minPosition = new Vector2(0, 0), maxPosition = new Vector2(4, 2) }
            };
        });
        Engine.Step();
        // At size 7.5 (half way) the bounds are x -7.5..7.5, y -3.5..3.5.
        Assert.Equal(new Vector2(7.5f, 0), (Vector2)scene.sceneCameraTransform.localPosition);
        // The camera is clamped from x 100 to the right edge, 7.5, the end of its range, so the
        // plan takes its maxPosition.x of 4. Camera y 0 is half way through -3.5..3.5, so the plan
        // sits half way through 0..2, at 1.
        Vector3 plan = scene.planList[0].transform.localPosition;
        Assert.Equal(4f, plan.x, 4);
        Assert.Equal(1f, plan.y, 4);

        // Asked for size 10 (the largest), the bounds are those of that size, x -5..5, y -2..2, grown by the view.
        scene.GetCameraMinMax(10f, out ParallaxScene.Vector2MinMax view);
        // At orthographic size 10 the half width is 10 times the camera's aspect, so the right
        // limit is 5 + 10 * aspect.
        Assert.Equal(5f + 10f * scene.sceneCamera.aspect, view.maxValue.x, 4);
        Assert.Equal(8f, view.minValue.y, 4);
        Assert.Equal(12f, view.maxValue.y, 4);
    }

    [Fact]
    public void NotePathShakesOnceLoopsAndStops()
    {
        NotePath path = null;
        Engine.Build(() =>
        {
            path = Add<NotePath>("Path");
            path.animationComponent = path.gameObject.AddComponent<Animation>();
            path.animationComponent.AddClip(new AnimationClip { length = 0.5f }, "Shake");
        });
        // The clip lasts 0.5 s, so a single play is still running at 0.3 s and has ended by 0.6 s.
        path.PlayShakeAnimation(false);
        Engine.Run(0.3f);
        Assert.True(path.animationComponent.isPlaying);
        Engine.Run(0.3f);
        Assert.False(path.animationComponent.isPlaying);

        path.PlayShakeAnimation(true);
        // A non-looping call after a looping one leaves the loop going: it is still playing at 1.2
        // s, over two clip lengths.
        path.PlayShakeAnimation(false);
        Engine.Run(1.2f);
        Assert.True(path.animationComponent.isPlaying);
        path.StopShakeAnimation();
        // The stop is checked 0.6 s later, past a full clip length.
        Engine.Run(0.6f);
        Assert.False(path.animationComponent.isPlaying);
    }

    [Fact]
    public void GlobeObjectsTurnWithTheCamera()
    {
        LookAtGlobeCamera globe = null;
        Engine.Build(() =>
        {
            globe = Add<LookAtGlobeCamera>("Globe");
            globe.cam = Node("GlobeCamera").transform;
            // One marker is a child of the globe and one sits at the root, so both parenting cases
            // are covered.
            globe.objectArray = new[] { Node("Marker0", globe.transform).transform, Node("Marker1").transform };
        });
        // 0.6² + 0.8² = 1, so this is a unit quaternion. After one step every marker's world
        // rotation equals the camera's.
        globe.cam.rotation = new Quaternion(0.6f, 0, 0, 0.8f);
        Engine.Step();
        Assert.All(globe.objectArray, o => Assert.Equal(globe.cam.rotation, o.rotation));
    }
}
