/*
 * Registers builders with Engine for the boot, preloader and menu scenes, and builds the menu as a
 * tree of objects. The main menu has left and right button columns. Screen creates five inactive
 * submenus that copy its back button and logo and point to a parent menu, and two plain inactive
 * nodes stand for the language and control menus. Main's BackButton and fredericLogo must be set
 * before the Screen calls, since Screen copies them. Every button comes from SceneKit.Button,
 * which names the handler method called on a touch.
 */
using UnityEngine;
using static SceneKit;

// The scenes before the levels, built as the game's code expects them: the boot scene, the logo
// (00_Preloader), and the menu with all its screens.
public static class MenuScenes
{
    public static void Register()
    {
        // The boot scene holds only an OBBDownloader object; each builder runs when its scene
        // loads.
        Engine.RegisterScene("Boot", () => Add<OBBDownloader>("OBBDownloader"));
        Engine.RegisterScene("00_Preloader", BuildPreloader);
        Engine.RegisterScene(ProgressManager.MenuScene, BuildMenu);
    }

    static void BuildPreloader()
    {
        Preloader p = Add<Preloader>("Preloader");
        p.logo = Add<SpriteRenderer>("Logo", p.transform);
        p.designed = Add<SpriteRenderer>("Designed", p.transform);
        p.whiteBkg = Node("WhiteBackground", p.transform);
        // The audio source sits on the preloader's own object, not on a child.
        p.designedAudsio = p.gameObject.AddComponent<AudioSource>();
    }

    static SpriteText Text(string name, Transform parent, string id = null)
    {
        SpriteText text = Add<SpriteText>(name, parent);
        // When no id is given, localizedId stays null.
        text.localizedId = id;
        return text;
    }

    static Sprite[] Sprites(int count, System.Func<int, string> name)
    {
        // Sprites carry only a name; name(i) gives each one from its index.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = name(i) };
        }
        return sprites;
    }

    // A screen: inactive, as MainMenu.Start leaves it, sharing the one back button.
    static T Screen<T>(string name, Menu main, Component parent) where T : Menu
    {
        // A null parent puts the screen at the scene root, created inactive.
        T menu = Add<T>(name, null, false);
        menu.BackButton = main.BackButton;
        menu.fredericLogo = main.fredericLogo;
        // The parent can be main or another screen; for example, the difficulty and movie menus
        // name chapters as their parent.
        menu.ParentMenu = parent.gameObject;
        return menu;
    }

    static void BuildMenu()
    {
        // Blank fills the null public fields of this menu with blank assets and child nodes.
        Blank(Add<DimmedFredericMenu>("Frederic"));
        MainMenu main = Add<MainMenu>("MainMenu");
        // The shared back button sits at the root with no handler or method, only the "M_Back"
        // label.
        main.BackButton = Button<PushButton>("BackButton", null, null, null, "M_Back");
        main.fredericLogo = Node("Logo");
        main.message = Text("Message", main.transform);
        Transform left = main.buttonsLeft = Node("ButtonsLeft", main.transform).transform;
        Transform right = main.buttonsRight = Node("ButtonsRight", main.transform).transform;
        main.PlayButton = Button<PushButton>("PlayButton", left, main, "PlayButtonPressed", "M_Play");
        main.ChapterSelectButton = Button<PushButton>("ChapterSelectButton", left, main, "ChapterSelectPressed", "M_ChapterSelect");
        main.CreditsButton = Button<PushButton>("CreditsButton", left, main, "CreditsButtonPressed", "M_Credits");
        main.HelpButton = Button<PushButton>("HelpButton", left, main, "HelpButtonPressed", "M_Help");
        main.LanguageButton = Button<PushButton>("LanguageButton", left, main, "LanguageButtonPressed", "M_Language");
        // The controls button and, below, the multiplayer button get no label id, so they have no
        // SpriteText.
        main.ControlsButton = Button<PushButton>("ControlsButton", left, main, "ControlsButtonPressed");
        main.ExitButton = Button<PushButton>("ExitButton", left, main, "ExitButtonPressed", "M_Exit");
        main.MultiplayerButton = Button<PushButton>("MultiplayerButton", left, main, "MultiplayerButtonPressed");
        main.leaderBoardSprite = Node("LeaderboardSprite", right);
        // The leaderboard sprite gets a fresh blank material.
        main.leaderBoardSprite.AddComponent<SpriteRenderer>().sharedMaterial = new Material();
        main.leaderboardButton = Button("LeaderboardButton", right, main, "OnGameCenterButtonPressed");
        main.buySoundtrackButton = Button("BuySoundtrack", right, main, "OnBuySoundtrack");
        main.frederic1Button = Button("BuyFrederic", right, main, "OnBuyFrederic");
        main.frederic2Button = Button("BuyFrederic2", right, main, "OnBuyFrederic2Full");
        main.googlePlayButton = Button("GooglePlayButton", right, main, "OnGooglePlayButtonPressed");
        main.removeAds = Button("RemoveAds", right, main, "RemoveAdsPressed");
        main.restoreTransactions = Button("RestoreTransactions", right, main, "RestoreTransactionPressed");
        main.buyFullVersion = Button("BuyFullVersion", right, main, "BuyFullPressed");
        // The sign-in panel, slid in and out by its "GameCenterOn" clip.
        main.googlePlayAnimation = Add<Animation>("GooglePlayPanel", right);
        // Half a second long, under the name the comment above gives.
        main.googlePlayAnimation.AddClip(new AnimationClip { name = "GameCenterOn", length = 0.5f }, "GameCenterOn");
        main.googlePlayOnOff = new Material();
        Transform panel = main.googlePlayAnimation.transform;
        main.logInOutButton = Button("LoginButton", panel, main, "OnGooglePlayLoginButtonPressed");
        // The login button is also the first entry of googleButtons.
        main.googleButtons = new[]
        {
            main.logInOutButton,
            Button("Leaderboards", panel, main, "OnGooglePlayLeaderboardsButtonPressed"),
            Button("Achievements", panel, main, "OnGooglePlayAchievementsButtonPressed")
        };
        // Empty, not null.
        main.amazonButtons = new GameObject[0];
        main.TxtDiamond = Text("TxtDiamond", main.transform).gameObject;
        Text("Diamonds", main.transform, "M_Diamonds");
        // Splits the nine codes and takes the i-th, so i = 0 gives "Flag_EN" and i = 8 gives
        // "Flag_CH".
        main.languages = Sprites(9, i => "Flag_" + "EN DE ES FR IT PL RU JP CH".Split(' ')[i]);
        main.langObject = Add<SpriteRenderer>("Flag", main.transform);

        // Chapters, play and multiplayer hang from main; difficulty and movies hang from chapters.
        ChapterSelectMenu chapters = Screen<ChapterSelectMenu>("ChapterSelectMenu", main, main);
        ChapterSelectDifficultyMenu difficulty = Screen<ChapterSelectDifficultyMenu>("DifficultyMenu", main, chapters);
        MovieSelectMenu movies = Screen<MovieSelectMenu>("MovieSelectMenu", main, chapters);
        PlayMenu play = Screen<PlayMenu>("PlayMenu", main, main);
        MultiplayerMenu multi = Screen<MultiplayerMenu>("MultiplayerMenu", main, main);
        main.ChapterSelectionMenu = chapters.gameObject;
        main.chapterSelectMenu = chapters;
        // Both difficulty fields point to the same object.
        main.DifficultyMenu = main.chapterSelectDifficultyMenu = difficulty.gameObject;
        main.MovieSelectMenu = movies.gameObject;
        main.PlayMenu = play.gameObject;
        main.MultiplayerMenu = multi.gameObject;
        main.multiMenu = multi;
        // Plain inactive nodes without a Menu component.
        main.LanguageMenu = Node("LanguageMenu", null, false);
        main.ControlMenu = Node("ControlMenu", null, false);

        // Chapter select: the chapters (each button's parent's parent is this menu) and the mall.
        chapters.movieSelectMenu = movies.gameObject;
        chapters.movieSelectButton = Button<PushButton>("MovieListButton", chapters.transform, chapters, "OnMovieSelectButton", "M_Movies");
        chapters.TxtDiamond = Text("TxtDiamond", chapters.transform).gameObject;
        chapters.LevelContent = Node("LevelContent", chapters.transform);
        chapters.MallContent = Node("MallContent", chapters.transform);
        // Nine chapter buttons, all calling chapters' OnLevelButton. Each one's Level is cast from
        // its index 0 to 8.
        chapters.LevelButtons = new ChapterButton[9];
        for (int i = 0; i < 9; i++)
        {
            ChapterButton chapter = chapters.LevelButtons[i] = Button<ChapterButton>("Chapter" + i, chapters.LevelContent.transform, chapters, "OnLevelButton");
            chapter.Level = (Level)i;
            chapter.UnlockCover = Node("Lock", chapter.transform);
            // Every chapter button points to the same difficulty menu and chapter select menu.
            chapter.difficultyMenu = difficulty.gameObject;
            chapter.chapterSelectMenu = chapters;
        }
        // Ten mall buttons, each calling its own numbered method from OnMallBuyButton1 to
        // OnMallBuyButton10.
        for (int i = 1; i <= 10; i++)
        {
            Button("MallBuy" + i, chapters.MallContent.transform, chapters, "OnMallBuyButton" + i);
        }

        // Difficulty menu: each difficulty's button in its own parent, with its score and three stars.
        difficulty.finishBackground = Node("FinishBackground", difficulty.transform);
        difficulty.difficulty = new ChapterData[4];
        for (int i = 0; i < 4; i++)
        {
            // The difficulty's enum name builds the object names, the handler such as "On" + name
            // + "DifficultySelected", and the label id "M_" + name.
            string name = ((Difficulty)i).ToString();
            Transform entry = Node(name + "Entry", difficulty.transform).transform;
            ChapterData data = difficulty.difficulty[i] = new ChapterData
            {
                root = entry.gameObject,
                button = Button<PushButton>(name, entry, difficulty, "On" + name + "DifficultySelected", "M_" + name),
                scoreText = Text(name + "Score", entry),
                stars = new GameObject[3]
            };
            // Three star nodes per difficulty entry.
            for (int s = 0; s < 3; s++)
            {
                data.stars[s] = Node(name + "Star" + s, entry);
            }
        }

        // Movie list: the game intro, then two movies a chapter, four a page on the slider.
        MovieSlider slider = movies.slider = Add<MovieSlider>("MovieSlider", movies.transform);
        // With movies a quarter page apart, movies 16 to 18 start at 4 × PageSize. The minimum
        // border of -4 pages matches that offset.
        slider.SliderBorderMinX = -4 * slider.PageSize;
        slider.movingParent = slider.transform;
        slider.backgroundCollider = Add<BroadcastCollider>("SliderBackground", movies.transform);
        slider.buttonLeftRen = Button("SliderLeft", movies.transform, slider, "OnLeftButtonPushed").AddComponent<SpriteRenderer>();
        slider.buttonRightRen = Button("SliderRight", movies.transform, slider, "OnRightButtonPushed").AddComponent<SpriteRenderer>();
        slider.current = Add<SpriteRenderer>("PageMarker", movies.transform);
        // Nineteen buttons: the intro plus two for each of nine chapters.
        movies.buttonMovies = new BaseButton[19];
        for (int i = 0; i < 19; i++)
        {
            MovieSelectButton movie = Button<MovieSelectButton>("Movie" + i, slider.transform, movies, "OnMovieClicked");
            // Places movie i at i/4 of a page, so each page holds four buttons side by side.
            movie.transform.localPosition = new Vector3(i * slider.PageSize / 4, 0);
            // Takes the BroadcastCollider that Button added to the same object.
            movie.bcoll = movie.GetComponent<BroadcastCollider>();
            movie.frameRenderers = new[] { Add<SpriteRenderer>("Frame", movie.transform) };
            movie.movieIconRenderer = Add<SpriteRenderer>("Icon", movie.transform);
            movies.buttonMovies[i] = movie;
        }

        // Play menu (no main-menu button opens it): new game or continue, with the continue indicator.
        play.NewGameButton = Button<PushButton>("NewGameButton", play.transform, play, "NewGamePushed", "M_NewGame");
        play.ContinueGameButton = Button<PushButton>("ContinueGameButton", play.transform, play, "ContinueGamePushed", "M_Continue");
        play.DifficultyMenu = difficulty.gameObject;
        ContinueIndicator indicator = Add<ContinueIndicator>("ContinueIndicator", play.transform);
        // One sprite per chapter, named "Chapter_" plus the Level's name.
        indicator.levelSprites = Sprites(9, i => "Chapter_" + (Level)i);
        indicator.spriteRen = indicator.gameObject.AddComponent<SpriteRenderer>();
        indicator.difficulties = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // One mark per difficulty, named from the enum, for example its first value plus
            // "Mark".
            indicator.difficulties[i] = Node((Difficulty)i + "Mark", indicator.transform);
        }

        // Multiplayer menu: kept hidden, as its button is (the transport is emptied).
        multi.chapterSelectMenu = chapters;
        multi.chapterSelectDifficultyMenu = difficulty;
        // The Chopin and opponent buttons both call handlers on the multiplayer menu.
        multi.chopinButton = Button<PushButton>("ChopinButton", multi.transform, multi, "ChopinButtonPressed");
        multi.opponentButton = Button<PushButton>("OpponentButton", multi.transform, multi, "OpponentButtonPressed");
        multi.message = Text("Message", multi.transform);
    }
}
