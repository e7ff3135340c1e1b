// The game's enumerations, in the order the code relies on (see each comment).

// The nine chapters in play order (Poland is the prologue, Boss the last), then the menu stages.
// MovieSelectMenu's (index - 1) / 2 and ProgressManager.ChapterCount rest on this order.
public enum Level
{
    Poland,
    Austria,
    Chapter3,
    Chapter4,
    Argentina,
    Chapter6,
    Chapter7,
    Chapter8,
    Boss,
    GameIntro,
    Menu,
    MenuCredits,
    MenuHelp
}

public enum LevelStage { Intro, Versus, Outro, Ending }

// Index 0-3 of every per-difficulty array.
public enum Difficulty { Easy, Normal, Hard, Chopin }

public enum GameMode { Campaign, SingleChapter, Movie, Multiplayer }

public enum PlayerType { Server, Client }

// What NoteEmitter.SendCommand switches on.
public enum Command { None, NormalNote, LongNote, SlideNote, ComboNote, DoubleNote, Special, EndMusic, TransitNPCsToIdle }

public enum NoteColor { Black = 0, White = 1 }

public enum InputPhase { InputBegan, InputEnded, InputFocusOff, FocusOff }

public enum GamePlatform { Standalone, Android, Windows8Store }

public enum AchievementID { minormaster, master, majormaster, chopin, wat, impossibru, cantwatch, nopower }

// The prologue's board, one a chapter in Level order, then the campaign total.
public enum LeaderboardID { prologue, austria, chapter3, chapter4, argentina, chapter6, chapter7, chapter8, boss, campaign }

namespace Enums
{
    public enum NoteSlideDirection { Left, Right }
}
