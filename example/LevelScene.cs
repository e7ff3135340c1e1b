/*
 * Builds one level's scene by hand as a tree of GameObjects under a root named from the level. A
 * NoteEmitter gets two generated charts, six note paths with a piano key each, one inactive
 * template per note pool, two figures and two special backgrounds. A ScoreEmitter, a
 * GameMultiplayer and the GUI follow. Chart makes the command lists, and the small helpers create
 * and place child nodes. Within each path, the order of the setup steps matters; the comments in
 * the loop say why.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

// A chapter's level scene, built as the engine would load it from the scene file: the note emitter
// with its paths, note pools and charts, the keys, the scorer, the fighters and the GUI.
public static class LevelScene
{
    /// <summary>
    /// Path count; the loop spreads the paths one unit apart, centred on x = 0.
    /// </summary>
    const int Paths = 6;

    public static void Build(Level level)
    {
        Transform root = Node(ProgressManager.LevelScenePrefix + level).transform;
        Add<Camera>("2DCamera", root);

        NoteEmitter emitter = Add<NoteEmitter>("NoteEmitter", root);
        // The normal chart puts a note every 0.75 s and the hard one every 0.5 s, so both hold the
        // same commands at different times.
        emitter.normalContainer = Chart(0.75f);
        emitter.hardContainer = Chart(0.5f);
        // What a perfect run of either chart scores: its ten notes at 100 each and the attack's 1000.
        emitter.maxScoreValue = new[] { 2000, 2000, 2000, 2000 };
        emitter.enableBot = false;
        emitter.musicAudioSource = Add<AudioSource>("Music", root);
        CommandData[] data = emitter.normalContainer.data;
        // The clip lasts one second past the normal chart's last command, its EndMusic at 4 + 10 ×
        // 0.75 = 11.5 s, so the clip is 12.5 s long.
        emitter.musicAudioSource.clip = new AudioClip { name = level + "_Music", length = data[data.Length - 1].time + 1f };

        emitter.notePaths = new NotePath[Paths];
        Piano piano = Add<Piano>("Piano", root);
        piano.keys = new BroadcastCollider[Paths];
        for (int i = 0; i < Paths; i++)
        {
            // Centres the paths: i = 0 gives x = -2.5 and i = 5 gives x = 2.5.
            float x = i - (Paths - 1) / 2f;
            NotePath path = Add<NotePath>("NotePath" + i, root);
            path.lineRenderer = path.GetComponent<LineRenderer>();
            path.animationComponent = Clips(path.gameObject, "Shake");
            // The bezier points go from y = 6 down to y = 0, and x grows from 0.3x to x. The paths
            // therefore fan out from near the centre at the top to their full spread at the
            // bottom.
            path.bezierPathPoints = new[] { Point("Top", path, 0.3f * x, 6f), Point("Bend", path, 0.6f * x, 2f), Point("Low", path, x, 0f) };
            // Blank runs after the three hand-set fields, so it fills only the null public fields
            // that remain, giving Transform fields blank child nodes. The marks read next come
            // from those nodes.
            Blank(path);
            Transform[] marks = { path.enterKey_PreGood, path.preExcellent, path.perfect, path.postExcellent, path.postGood, path.exitKey, path.endPath };
            for (int m = 0; m < marks.Length; m++)
                marks[m].localPosition = new Vector3(x, -2.4f - 0.2f * m);
            emitter.notePaths[i] = path;
            // Keys are children of the piano and share their index with the path above them. Each
            // sits at the path's x and y = -3.
            piano.keys[i] = Add<BroadcastCollider>("Key" + i, piano.transform);
            piano.keys[i].transform.position = new Vector3(x, -3f);
        }

        Transform notes = Node("Notes", root).transform;
        // Each pool array holds a single inactive template from Pool.
        emitter.normalWhiteNotes = Pool<NormalNote>("NormalWhiteNote", notes);
        emitter.normalBlackNotes = Pool<NormalNote>("NormalBlackNote", notes);
        emitter.longWhiteNotes = Pool<LongNote>("LongWhiteNote", notes);
        emitter.longBlackNotes = Pool<LongNote>("LongBlackNote", notes);
        emitter.slideWhiteNote = Pool<SlideNote>("SlideWhiteNote", notes);
        emitter.slideBlackNote = Pool<SlideNote>("SlideBlackNote", notes);
        emitter.comboWhiteNotes = Pool<ComboNote>("ComboWhiteNote", notes);
        emitter.comboBlackNotes = Pool<ComboNote>("ComboBlackNote", notes);
        emitter.doubleWhiteNotes = Pool<DoubleNote>("DoubleWhiteNote", notes);
        emitter.bonusNotes = Pool<BonusNote>("BonusNote", notes);

        emitter.figure1 = Add<BaseFigure>("Figure1", root);
        emitter.figure2 = Add<BaseFigure>("Figure2", root);
        Clips(emitter.figure1.gameObject, "ReleaseAttack", "ReleaseHit");
        Clips(emitter.figure2.gameObject, "ReleaseAttack", "ReleaseHit");
        // Two backgrounds, each with its own one-second "Special" clip.
        emitter.specialBackgroungs = new Special[2];
        for (int i = 0; i < 2; i++)
        {
            emitter.specialBackgroungs[i] = Add<Special>("SpecialBackground" + i, root);
            Clips(emitter.specialBackgroungs[i].gameObject, "Special");
        }

        Add<ScoreEmitter>("ScoreEmitter", root);
        Add<GameMultiplayer>("GameMultiplayer", root);
        BuildGUI(root);
    }

    static void BuildGUI(Transform root)
    {
        GameGUI gui = Add<GameGUI>("GameGUI", root);
        Transform g = gui.transform;
        gui.playPauseSprites = new[] { new Sprite { name = "Play" }, new Sprite { name = "Pause" } };
        // The green bar is a child of an "AdvantageBar" node under the GUI.
        gui.advantageGreenBar = Node("AdvantageGreenBar", Node("AdvantageBar", g).transform).transform;
        gui.multiplierXOnArray = new Renderer[4];
        for (int i = 0; i < 4; i++)
        {
            // The four renderers are named MultiplierX2 to MultiplierX5 and start disabled.
            gui.multiplierXOnArray[i] = Add<SpriteRenderer>("MultiplierX" + (i + 2), g);
            gui.multiplierXOnArray[i].enabled = false;
        }
        gui.bonusScoreAnimationComponent = Clips(Node("BonusScore", g), "BonusScore");
        // The pause button's handler is the GUI's PlayPauseButtonAction; its SpriteRenderer goes
        // to playPauseButton.
        gui.playPauseButton = Button("PauseButton", g, gui, "PlayPauseButtonAction").AddComponent<SpriteRenderer>();
        // The end buttons stand in the win and lose popups, which GameGUI shows when the level ends.
        gui.winPopup = Node("WinPopup", g, false).transform;
        gui.losePopup = Node("LosePopup", g, false).transform;
        gui.pausePopup = Node("PausePopup", g, false).transform;
        gui.nextButton = Button("NextButton", gui.winPopup, gui, "NextButtonAction");
        // Both popups get the same two buttons, but only the win popup has NextButton.
        foreach (Transform popup in new[] { gui.winPopup, gui.losePopup })
        {
            Button("PlayAgainButton", popup, gui, "PlayAgainButtonAction");
            Button("MainMenuButton", popup, gui, "MainMenuButtonAction");
        }
        gui.winPopupStars = Stars("WinStar", gui.winPopup);
        gui.losePopupStars = Stars("LoseStar", gui.losePopup);
        gui.specialsEvents = new[] { Node("SpecialEvent", g).transform };
        // Scales the special event to zero in x and y while keeping z at 1.
        gui.specialsEvents[0].localScale = new Vector3(0f, 0f, 1f);
        gui.taptapCollider = Add<BroadcastCollider>("TapTap", g);
        // Fills whatever public GUI fields are still null after the wiring above.
        Blank(gui);
    }

    // A few notes of each kind on even and odd paths (double notes, white only, on even ones), a
    // special event, and the end of the music once the last note has passed its key.
    static CommandDataContainer Chart(float step)
    {
        List<CommandData> data = new List<CommandData>();
        for (int i = 0; i < 10; i++)
        {
            // Cycles through the Command values 1 to 5, so each appears twice across the ten
            // notes.
            Command cmd = (Command)(1 + i % 5);
            // The precedence is (i % Paths) & ~1, which clears the low bit for double notes; for
            // example, i = 5 gives path 4. slideDirection alternates 0 and 1.
            data.Add(new CommandData { cmd = cmd, time = 1f + i * step, path = cmd == Command.DoubleNote ? i % Paths & ~1 : i % Paths, length = 400f, slideDirection = i % 2 });
        }
        // Comes one step after the tenth note: 8.5 s for the 0.75 step and 6 s for the 0.5 step.
        data.Add(new CommandData { cmd = Command.Special, time = 1f + 10 * step });
        data.Add(new CommandData { cmd = Command.EndMusic, time = 4f + 10 * step });
        CommandDataContainer chart = ScriptableObject.CreateInstance<CommandDataContainer>();
        chart.data = data.ToArray();
        return chart;
    }

    static Transform Point(string name, NotePath path, float x, float y)
    {
        Transform point = Node(name, path.transform).transform;
        point.localPosition = new Vector3(x, y);
        return point;
    }

    static Animation Clips(GameObject go, params string[] names)
    {
        // Reuses an Animation already on the object, so that later calls add clips to the same
        // component.
        Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string name in names)
        {
            // Each name gets a one-second clip, and animation.clip ends up as the last one added.
            animation.clip = new AnimationClip { name = name, length = 1f };
            animation.AddClip(animation.clip, name);
        }
        return animation;
    }

    // The pool's one template, inactive: NoteEmitter clones it in Awake.
    static T[] Pool<T>(string name, Transform parent) where T : Note
    {
        return new[] { Add<T>(name, parent, false) };
    }

    static Transform[] Stars(string name, Transform parent)
    {
        // Three star nodes suffixed 1, 2 and 3.
        return new[] { Node(name + "1", parent).transform, Node(name + "2", parent).transform, Node(name + "3", parent).transform };
    }
}
