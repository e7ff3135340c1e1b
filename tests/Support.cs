using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine, a new, empty save folder, an English system, and the
// game's first start (signed out, the main menu not yet shown).
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
        Debug.lines.Clear();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Services.BillingService.paid = false;
        Application.systemLanguage = SystemLanguage.English;
        SetHidden(typeof(MainMenu), "firstRun", true);
        SetHidden(typeof(Platform), "current", null);
        SetHidden(typeof(MovieSelectMenu), "lastPosX", 0f);
        SetHidden(typeof(Localization), "instance", null);
        Localization.current = null;
        MainMenu.playingMovie = false;
        ProgressManager.advertisementRequest = false;
        ChapterSelectDifficultyMenu.SelectedLevel = Level.Argentina;
    }

    static void SetHidden(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
