/*
 * Builds small scenes with SceneKit, wiring each component's fields by hand, and drives them
 * through the messages Unity sends for a touch: OnMouseDown, OnMouseUp, OnMouseDrag and
 * OnMouseExit. Results are read from scales, active flags, counts kept by Click handlers and
 * Localization's state. The language tests change the static Localization.current and restore it
 * in finally, so tests run after them still see English.
 */
using UnityEngine;
using Xunit;

// The menu parts through the screens' own code: buttons touched as the engine delivers a touch,
// menus going back, the movie slider, and the languages' strings.
public class MenuPartsTests : EngineTest
{
    /// <summary>
    /// Down then up with nothing between is a plain tap, with no exit and no drag.
    /// </summary>
    static void Touch(Component target)
    {
        target.SendMessage("OnMouseDown");
        target.SendMessage("OnMouseUp");
    }

    static PushButton Button(string name, GameObject handler, string handlerName)
    {
        PushButton button = SceneKit.Add<PushButton>(name);
        // When tapped, the button calls the method named handlerName on handlerObject.
        button.handlerObject = handler;
        button.handlerName = handlerName;
        return button;
    }

    [Fact]
    public void APushButtonTouchedCallsItsScreensHandlerAndRaisesClick_UnlessTheTouchLeftIt()
    {
        PlayMenu menu = null;
        GameObject difficultyMenu = null;
        Engine.Build(() =>
        {
            menu = SceneKit.Add<PlayMenu>("PlayMenu");
            menu.BackButton = SceneKit.Add<PushButton>("Back");
            menu.NewGameButton = Button("NewGame", menu.gameObject, "NewGamePushed");
            menu.ContinueGameButton = Button("Continue", menu.gameObject, "ContinueGamePushed");
            // The difficulty menu starts inactive, so the tap's effect shows as the menu turning
            // on.
            menu.DifficultyMenu = difficultyMenu = SceneKit.Node("DifficultyMenu", null, false);
        });
        int clicks = 0;
        menu.NewGameButton.Click += b => clicks++;
        Engine.Run(1.5f);

        // Pressed, the button shrinks below scale 1. Leaving it before the release restores scale
        // 1, with no click and no handler call.
        menu.NewGameButton.SendMessage("OnMouseDown");
        Assert.True(menu.NewGameButton.transform.localScale.x < 1f);
        menu.NewGameButton.SendMessage("OnMouseExit");
        menu.NewGameButton.SendMessage("OnMouseUp");
        Assert.Equal(1f, menu.NewGameButton.transform.localScale.x);
        Assert.Equal(0, clicks);
        Assert.True(menu.gameObject.activeSelf);

        // A full tap raises Click once, and NewGamePushed swaps the play menu for the difficulty
        // menu.
        Touch(menu.NewGameButton);
        Assert.Equal(1, clicks);
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(difficultyMenu.activeSelf);
    }

    [Fact]
    public void BackButtonReturnsToTheParentMenu_AndEachMenuDimsTheFigure()
    {
        DimmedFredericMenu figure = null;
        PushButton back = null;
        Menu main = null, sub = null;
        Engine.Build(() =>
        {
            figure = SceneKit.Add<DimmedFredericMenu>("Frederic");
            back = SceneKit.Add<PushButton>("Back");
            // Main starts inactive and, with dimMode NotVisible, hides the figure while it is
            // shown.
            main = SceneKit.Add<Menu>("Main", null, false);
            main.BackButton = back;
            main.dimMode = Menu.DimMode.NotVisible;
            sub = SceneKit.Add<Menu>("Sub");
            sub.BackButton = back;
            sub.ParentMenu = main.gameObject;
        });
        // While Sub is up, the figure is shown tinted below full red.
        SpriteRenderer look = figure.GetComponent<SpriteRenderer>();
        Assert.True(look.enabled);
        Assert.True(look.color.r < 1f);

        // Back closes Sub and opens its ParentMenu. The shared button stays active, and the figure
        // is turned off under Main.
        Touch(back);
        Assert.False(sub.gameObject.activeSelf);
        Assert.True(main.gameObject.activeSelf);
        Assert.True(back.gameObject.activeSelf);
        Assert.False(look.enabled);

        // Main has no ParentMenu, so Back leaves it up.
        Touch(back);
        Assert.True(main.gameObject.activeSelf);
    }

    [Fact]
    public void MovieSliderPagesByArrowsAndDrag_ADragCancelsTheMoviePress_APlainPressRunsToItsClick()
    {
        MovieSlider slider = null;
        MovieSelectButton movie = null;
        PushButton left = null, right = null;
        Engine.Build(() =>
        {
            slider = SceneKit.Add<MovieSlider>("Slider");
            slider.SliderBorderMinX = -14f;
            slider.backgroundCollider = SceneKit.Add<BroadcastCollider>("Background");
            slider.buttonLeftRen = SceneKit.Add<SpriteRenderer>("LeftRen");
            slider.buttonRightRen = SceneKit.Add<SpriteRenderer>("RightRen");
            slider.current = SceneKit.Add<SpriteRenderer>("Current");
            movie = SceneKit.Add<MovieSelectButton>("Movie", slider.transform);
            movie.bcoll = movie.gameObject.AddComponent<BroadcastCollider>();
            movie.frameRenderers = new[] { movie.gameObject.AddComponent<SpriteRenderer>() };
            movie.movieIconRenderer = SceneKit.Add<SpriteRenderer>("Icon", movie.transform);
            left = Button("Left", slider.gameObject, "OnLeftButtonPushed");
            right = Button("Right", slider.gameObject, "OnRightButtonPushed");
        });
        int clicks = 0;
        movie.Click += b => clicks++;
        Engine.Step();

        // Each arrow moves the slider one page of 7 units within 2 s: right to -7, and left back
        // to 0.
        Touch(right);
        Engine.Run(2f);
        Assert.Equal(-7f, slider.transform.localPosition.x, 2);
        Touch(left);
        Engine.Run(2f);
        Assert.Equal(0f, slider.transform.localPosition.x, 2);

        // A tap on a movie clicks only after a delay: no click at once, one within a second.
        Touch(movie);
        Assert.Equal(0, clicks);
        Engine.Run(1f);
        Assert.Equal(1, clicks);

        movie.SendMessage("OnMouseDown");
        for (int i = 0; i < 40; i++)
        {
            // The pointer moves 1 unit left per step to -5, then holds. The drag pages the slider
            // to -7, and the press gives no click.
            Input.mousePosition = new Vector3(Mathf.Max(-i, -5), 0);
            movie.SendMessage("OnMouseDrag");
            Engine.Step();
        }
        movie.SendMessage("OnMouseUp");
        Engine.Run(2f);
        Assert.Equal(-7f, slider.transform.localPosition.x, 2);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void ChangeLanguageSwitchesCurrentRaisesLanguageChangedAndUpdatesEveryLocalizedText()
    {
        SpriteText play = null, hidden = null, score = null;
        Engine.Build(() =>
        {
            play = SceneKit.Add<SpriteText>("Play");
            play.localizedId = "M_Play";
            hidden = SceneKit.Add<SpriteText>("Back", null, false);
            hidden.localizedId = "M_Back";
            score = SceneKit.Add<SpriteText>("Score");
            score.Text = "12";
        });
        Language raised = null;
        // The handler keeps the language that the event reports.
        Localization.LanguaugeChangedEventHandler handler = args => raised = args.current;
        Localization.Instance.LanguageChanged += handler;
        try
        {
            // The switch reaches texts on inactive objects too and leaves a text with no
            // localizedId as it is. A text created afterwards starts in German.
            Localization.Instance.ChangeLanguage(Localization.LanguageID.German);
            Assert.Equal(Localization.LanguageID.German, Localization.current.languageId);
            Assert.Same(Localization.current, raised);
            Assert.Equal("Spielen", play.Text);
            Assert.Equal("Zurück", hidden.Text);
            Assert.Equal("12", score.Text);

            SpriteText later = null;
            Engine.Build(() => { later = SceneKit.Add<SpriteText>("Later"); later.localizedId = "M_Play"; });
            Assert.Equal("Spielen", later.Text);
        }
        finally
        {
            Localization.Instance.LanguageChanged -= handler;
            // English is restored for the tests that follow, and the texts follow it back.
            Localization.Instance.ChangeLanguage(Localization.LanguageID.English);
        }
        Assert.Equal("Play", play.Text);
        Assert.Equal("Total score", Localization.current["M_TotalScore"]);
    }

    [Fact]
    public void TheSystemLanguageIsTakenUnlessOneWasForced()
    {
        SystemLanguage system = Application.systemLanguage;
        Language before = Localization.current;
        try
        {
            Application.systemLanguage = SystemLanguage.French;
            ProgressManager.Instance.LanguageID = Localization.LanguageID.Polish;
            // A new Localization takes the system language, French, over the stored Polish.
            new Localization();
            Assert.Equal(Localization.LanguageID.French, Localization.current.languageId);
            Assert.Equal("Jouer", Localization.current["M_Play"]);

            ProgressManager.Instance.LanguageID = Localization.LanguageID.Polish;
            // With LanguageForced set, the stored language wins.
            ProgressManager.Instance.LanguageForced = true;
            new Localization();
            Assert.Equal(Localization.LanguageID.Polish, Localization.current.languageId);
        }
        finally
        {
            Application.systemLanguage = system;
            // Restores the language that was current before the test.
            Localization.current = before;
        }
    }
}
