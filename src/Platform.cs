/*
 * Wraps Unity's Social API behind one lazily made instance. The first read of Current picks a
 * GamePlatform from Application.platform and keeps it for the whole run. Authenticate marks a
 * sign-in as running, and its Social callback clears that mark, stores the result in Authenticated
 * and passes it on. Achievement and score reports send enum names as ids and drop the result.
 */
using System;
using UnityEngine;

// The platform the game runs on, and its sign-in, achievements and leaderboards (through Social).
public class Platform
{
    static Platform current;

    readonly GamePlatform platform;

    Platform(GamePlatform platform)
    {
        this.platform = platform;
    }

    public static Platform Current
    {
        get
        {
            if (current == null)
            {
                // Android and MetroPlayerX86 get their own values; every other runtime, the editor
                // included, becomes Standalone.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        current = new Platform(GamePlatform.Android);
                        break;
                    case RuntimePlatform.MetroPlayerX86:
                        current = new Platform(GamePlatform.Windows8Store);
                        break;
                    default:
                        current = new Platform(GamePlatform.Standalone);
                        break;
                }
            }
            return current;
        }
    }

    public bool Authenticated { get; private set; }
    public bool AuthenticationInProgress { get; private set; }

    public bool IsPlatform(GamePlatform gamePlatform)
    {
        return platform == gamePlatform;
    }

    public void Authenticate(Action<bool> callback)
    {
        AuthenticationInProgress = true;
        Social.localUser.Authenticate(success =>
        {
            AuthenticationInProgress = false;
            Authenticated = success;
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    public void SignOut()
    {
        // Clears only the local flag; no Social call is made here.
        Authenticated = false;
    }

    public void SetAchievement(AchievementID id, float progress = 100.0f)
    {
        Social.ReportProgress(id.ToString(), progress, success => { });
    }

    public void ReportScore(LeaderboardID board, int score)
    {
        Social.ReportScore(score, board.ToString(), success => { });
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboards()
    {
        Social.ShowLeaderboardUI();
    }
}
