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
        typeof(MainMenu).GetField("firstRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        typeof(Platform).GetField("current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
