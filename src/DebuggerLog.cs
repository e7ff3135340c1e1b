// Switches for the game's debug output.
public static class DebuggerLog
{
    public static bool Menu = false;
    public static bool Localization = false;
    public static bool Multiplayer = false;
    public static bool Global = false;
    public static bool PauseDebug = false;
}
