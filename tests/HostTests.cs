/*
 * HostTest gives its subclasses a shared driver for the example host. Do passes command lines one
 * after another to Host.Execute, StartMenu boots to the main menu, and the static helpers read the
 * engine's debug lines and scene objects. HostTests uses it to play a paid chapter note by note
 * with timed key commands, then to check what each end-of-level button does.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Drives the example host as a player would: typed commands, and the billing callback where a
// purchase would have paid.
public abstract class HostTest : EngineTest
{
    /// <summary>
    /// Collects every reply Host.Execute writes, across all the commands of one test.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Execute(line, output);
        }
    }

    // Boots, waits for the logo to fade in and out, and stands in the main menu.
    protected void StartMenu()
    {
        Host.Start();
        // Five seconds cover the logo's fade in and out; the menu is loaded by 4.3 s of boot.
        Do("wait 5");
        Assert.Equal(ProgressManager.MenuScene, Engine.loadedScene);
    }

    // How many times the scene has been loaded.
    protected static int Loads(string scene)
    {
        // Compares whole lines, unlike Logged in FeatureTests, so loads of a scene whose name
        // starts with this one are not counted.
        return Debug.lines.Count(l => l == "Loaded scene " + scene);
    }

    protected static bool Shown(string name)
    {
        // The tests treat a menu that cannot be found as not shown, as happens after a screen is
        // left.
        return Engine.Find(name) != null;
    }

    protected static T Scene<T>() where T : Object
    {
        // Resources.FindObjectsOfTypeAll includes inactive objects, so this reaches a menu that is
        // hidden at the moment. Single throws if there is none or more than one.
        return (T)Resources.FindObjectsOfTypeAll(typeof(T)).Single();
    }
}

public class HostTests : HostTest
{
    [Fact]
    public void APaidLevelPlayedPerfectlyByKeysWinsThreeStarsShownOnThePopupAndInTheDifficultyMenu()
    {
        StartMenu();
        Do("click PlayButton");
        Scene<ChapterSelectMenu>().OnPaySucc("1");
        Do("click Chapter0", "click Easy", "wait 0.1");
        Assert.Equal(ProgressManager.LevelScenePrefix + Level.Poland, Engine.loadedScene);

        // Each note's keys are worked when the note reaches its perfect moment on its path.
        NoteEmitter emitter = NoteEmitter.Instance;
        AudioSource music = emitter.musicAudioSource;
        // Only the note commands, the enum range NormalNote through DoubleNote, are played.
        foreach (CommandData note in emitter.normalContainer.data.Where(d => d.cmd >= Command.NormalNote && d.cmd <= Command.DoubleNote))
        {
            // The perfect moment is the note's chart time plus its travel time along the path. The
            // 6000-step cap ends the wait even if the music clock stalls.
            for (int frame = 0; frame < 6000 && music.time < note.time + emitter.noteBezierTime; frame++)
            {
                Engine.Step();
            }
            string key = "Key" + note.path;
            switch (note.cmd)
            {
                case Command.LongNote:
                    Do("press " + key);
                    // note.length is in milliseconds, and the key is held for that long converted
                    // to seconds.
                    Engine.Run(note.length / 1000f);
                    Do("release " + key);
                    break;
                case Command.SlideNote:
                    // A left slide drags by -1, and any other direction by 1.
                    Do("drag " + key + (note.slideDirection == (int)Enums.NoteSlideDirection.Left ? " -1" : " 1"));
                    break;
                case Command.DoubleNote:
                    // A double note runs on its even path and the next one.
                    string second = "Key" + (note.path + 1);
                    Do("press " + key, "press " + second, "release " + key, "release " + second);
                    break;
                default:
                    Do("press " + key, "release " + key);
                    break;
            }
        }
        Assert.True(GameGUI.Instance.advantagePercent > 0.5f);
        // The special event, shown since before the last note, leads to the attack.
        Do("key Space");
        Assert.Equal("2000", GameGUI.Instance.totalScoreSpriteText.Text);

        // The level ends within these 15 s: the music stops, the result is saved, Austria opens,
        // and the popup shows enlarged with all its stars.
        Do("wait 15");
        Assert.False(music.isPlaying);
        Assert.True(ProgressManager.Instance.GetLevelResults(Difficulty.Easy, Level.Poland).score > 0);
        Assert.True(ProgressManager.Instance.IsSceneEnabled(Level.Austria));
        Assert.True(GameGUI.Instance.winPopup.gameObject.activeSelf);
        Assert.True(GameGUI.Instance.winPopup.localScale.x > 1f);
        Assert.All(GameGUI.Instance.winPopupStars, s => Assert.True(s.gameObject.activeSelf));
        Assert.DoesNotContain(Debug.lines, l => l.Contains("Black double notes"));
        Assert.Empty(Engine.errors);

        Do("click MainMenuButton", "click PlayButton", "click Chapter0");
        Assert.All(Scene<ChapterSelectDifficultyMenu>().difficulty[0].stars, s => Assert.True(s.activeSelf));
    }

    [Fact]
    public void TheEndButtonsPlayAgainOnlyWithDiamondsGoOnOrReturnToTheMenu()
    {
        StartMenu();
        Do("click PlayButton");
        Scene<ChapterSelectMenu>().OnPaySucc("1");
        Do("click Chapter0", "click Easy", "wait 1.5");
        // Finishing at 0.2 ends in a loss, shown by the losing figure.
        NoteEmitter.Instance.CheatFinish(0.2f);
        Do("wait 5");
        Assert.True(GameGUI.Instance.loseChopin.activeSelf);
        ProgressManager.Instance.SaveGameDiamond(1, true);
        // Play Again does not reload the level at this balance: Poland has still been loaded only
        // once.
        Do("click PlayAgainButton", "wait 0.5");
        Assert.Equal(1, Loads(ProgressManager.LevelScenePrefix + Level.Poland));
        Do("click MainMenuButton");
        Assert.Equal(ProgressManager.MenuScene, Engine.loadedScene);

        Do("click PlayButton");
        Scene<ChapterSelectMenu>().OnPaySucc("1");
        Do("click Chapter0", "click Easy", "wait 1.5");
        NoteEmitter.Instance.CheatFinish(0.9f);
        Do("wait 9", "click PlayAgainButton", "wait 1.5");
        // Three loads: the first play, the second start, and its replay.
        Assert.Equal(3, Loads(ProgressManager.LevelScenePrefix + Level.Poland));
        NoteEmitter.Instance.CheatFinish(0.9f);
        // Next plays Poland's outro and returns to the menu.
        Do("wait 9", "click NextButton", "wait 1.5");
        Assert.Contains("[Handheld] Movie played: Poland_Outro.mp4", Debug.lines);
        Assert.Equal(ProgressManager.MenuScene, Engine.loadedScene);
    }
}
