/*
 * Holds the player's persistent progress in memory and in one binary file under
 * persistentDataPath. Initialize loads it once, and every change that goes through Set or
 * CommitPrefs rewrites the whole file. Per-chapter results live in levels, indexed by Level value,
 * and decide which scenes and movies are open. SelectLevel or LoadNextStageParams set currentLevel
 * and currentStage, and LoadNextStage turns them into a scene load or a movie; PlayMovie then
 * picks the following stage and calls back into LoadNextStage. Fades run as coroutines that share
 * fadeId, so a new fade cancels the one before it.
 */
using System;
using System.Collections;
using System.IO;
using Services;
using UnityEngine;

// The one object kept across scenes: the player's saved progress and settings, the stage to load
// next, the screen fade, and the ads and billing services.
public class ProgressManager : MonoBehaviour
{
    // The scenes the game loads by name (OBBDownloader loads "00_Preloader").
    public const string MenuScene = "01_Menu";
    /// <summary>
    /// Joined with a Level's enum name to make the scene name, e.g. Level.Poland loads
    /// "02_Level_Poland".
    /// </summary>
    public const string LevelScenePrefix = "02_Level_";
    const string SaveFileName = "progress.sav";
    const string RemoveAdsProduct = "remove_ads";
    const string FullVersionProduct = "full_version";
    /// <summary>
    /// Read and CommitPrefs handle exactly this many LevelData records, so changing it shifts every
    /// later field of an existing save file.
    /// </summary>
    public const int ChapterCount = 9;

    static ProgressManager instance;

    public static ProgressManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Uses a ProgressManager already in the scene, else makes one on a new object; its
                // Awake then builds the black fade sprite.
                instance = FindObjectOfType<ProgressManager>() ?? new GameObject("ProgressManager").AddComponent<ProgressManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Set from outside; the next PlayMovie shows one interstitial if ads are not removed and
    /// clears the flag either way.
    /// </summary>
    public static bool advertisementRequest;

    public SpriteRenderer fadeRenderer;
    public AudioClip sfxYouLose;
    public AudioClip sfxMusicality;
    public bool fadeSound = true;
    public bool inProgress;

    [NonSerialized]
    public GameMode gameMode = GameMode.Campaign;
    public Difficulty Difficulty;
    public bool IsMultiplayer;
    public bool AnyAttackUsed;
    public bool AnyCutsceneWatched;

    bool initialized;
    /// <summary>
    /// Filled with empty records so that a first run with no save file still has one entry per
    /// chapter.
    /// </summary>
    LevelData[] levels = NewLevels();
    int diamonds;
    int languageID;
    bool languageForced;
    bool socialServicesAutoLogin = true;
    bool anyAttackUsedEver;
    bool anyCutsceneWatchedEver;
    Level lastRunningState = Level.Poland;
    Difficulty saveDifficulty;
    float gameTime;
    float gameTimerMark;
    bool adsRemoved;

    Level currentLevel = Level.Menu;
    LevelStage currentStage = LevelStage.Intro;
    int fadeId;

    void Awake()
    {
        // Keeps this object, its fade sprite child and the saved state across
        // Application.LoadLevel calls.
        DontDestroyOnLoad(gameObject);
        if (fadeRenderer == null)
        {
            GameObject fade = new GameObject("Fade");
            fade.transform.parent = transform;
            fadeRenderer = fade.AddComponent<SpriteRenderer>();
            fadeRenderer.color = Color.black;
        }
    }

    public void Initialize()
    {
        // Runs once per instance, so the save is read and Multiplayer added only on the first
        // call.
        if (initialized)
        {
            return;
        }
        initialized = true;
        // The system language is only a default: a save file, when present, overwrites languageID
        // in Read.
        languageID = Localization.GetSystemLanguage();
        string path = SavePath;
        if (File.Exists(path))
        {
            using (GameBinaryReader reader = new GameBinaryReader(File.OpenRead(path)))
            {
                Read(reader);
            }
        }
        gameObject.AddComponent<Multiplayer>();
    }

    static LevelData[] NewLevels()
    {
        LevelData[] data = new LevelData[ChapterCount];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = new LevelData();
        }
        return data;
    }

    #region Saved state

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SaveFileName); }
    }

    /// <summary>
    /// Field order must match CommitPrefs exactly; the file has no tags, so a new field has to be
    /// added at the same place in both methods.
    /// </summary>
    void Read(GameBinaryReader reader)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = new LevelData(reader);
        }
        diamonds = reader.ReadInt32();
        languageID = reader.ReadInt32();
        languageForced = reader.ReadBoolean();
        socialServicesAutoLogin = reader.ReadBoolean();
        anyAttackUsedEver = reader.ReadBoolean();
        anyCutsceneWatchedEver = reader.ReadBoolean();
        lastRunningState = (Level)reader.ReadInt32();
        saveDifficulty = (Difficulty)reader.ReadInt32();
        gameTime = reader.ReadSingle();
        adsRemoved = reader.ReadBoolean();
    }

    public SaveGameData CommitPrefs()
    {
        // File.Create truncates, so each commit rewrites the whole file; CreateDirectory does
        // nothing if the folder exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        using (GameBinaryWriter writer = new GameBinaryWriter(File.Create(SavePath)))
        {
            foreach (LevelData level in levels)
            {
                level.Write(writer);
            }
            writer.Write(diamonds);
            writer.Write(languageID);
            writer.Write(languageForced);
            writer.Write(socialServicesAutoLogin);
            writer.Write(anyAttackUsedEver);
            writer.Write(anyCutsceneWatchedEver);
            writer.Write((int)lastRunningState);
            writer.Write((int)saveDifficulty);
            writer.Write(gameTime);
            writer.Write(adsRemoved);
        }
        // The write has finished by this point, so the returned object's IsWorking is left false.
        return new SaveGameData();
    }

    /// <summary>
    /// Every property setter below, the diamond count and the game timer go through here, so each
    /// change costs a full file write.
    /// </summary>
    void Set<T>(ref T field, T value)
    {
        field = value;
        CommitPrefs();
    }

    public int LanguageID { get { return languageID; } set { Set(ref languageID, value); } }
    public bool LanguageForced { get { return languageForced; } set { Set(ref languageForced, value); } }
    public bool SocialServicesAutoLogin { get { return socialServicesAutoLogin; } set { Set(ref socialServicesAutoLogin, value); } }
    public bool AnyAttackUsedEver { get { return anyAttackUsedEver; } set { Set(ref anyAttackUsedEver, value); } }
    public bool AnyCutsceneWatchedEver { get { return anyCutsceneWatchedEver; } set { Set(ref anyCutsceneWatchedEver, value); } }
    public Level LastRunningState { get { return lastRunningState; } set { Set(ref lastRunningState, value); } }
    public Difficulty SaveDifficulty { get { return saveDifficulty; } set { Set(ref saveDifficulty, value); } }
    public bool ShowAdvertisement { get { return !adsRemoved; } }

    public int GetGameDiamond()
    {
        return diamonds;
    }

    public void SaveGameDiamond(int count, bool consume)
    {
        // consume subtracts, otherwise the count is added: with 10 diamonds, (3, true) stores 7
        // and (3, false) stores 13.
        Set(ref diamonds, consume ? diamonds - count : diamonds + count);
    }

    public void UpdateGameTimer()
    {
        // Adds the real time since the last mark; gameTimerMark starts at 0, so a first call 42
        // seconds after launch adds 42. Each call also saves.
        float now = Time.realtimeSinceStartup;
        Set(ref gameTime, gameTime + now - gameTimerMark);
        gameTimerMark = now;
    }

    #endregion

    #region Rules

    public bool IsSceneEnabled(Level level)
    {
        // Poland is always open; any other level needs the record one index below it completed on
        // some difficulty, e.g. a Level value of 3 checks levels[2].
        return level == Level.Poland || levels[(int)level - 1].IsAnyCompleted();
    }

    public bool IsSceneEnabled(Level level, Difficulty difficulty)
    {
        // As above, but the earlier record must pass IsCompletedThisOrBetter for the given
        // difficulty.
        return level == Level.Poland || levels[(int)level - 1].IsCompletedThisOrBetter(difficulty);
    }

    public LevelResults GetLevelResults(Difficulty difficulty, Level level)
    {
        // levels is indexed by Level value and each record's results by Difficulty value; a value
        // outside those arrays throws.
        return levels[(int)level].results[(int)difficulty];
    }

    public int GetLevelStarsCount(Difficulty difficulty, Level level)
    {
        return GetLevelResults(difficulty, level).starsCount;
    }

    public void SetLevelResults(Difficulty difficulty, Level level, bool finished, int score, int stars)
    {
        // Saved only when SetScore reports a change; the LastRunningState setter below commits on
        // its own.
        if (levels[(int)level].SetScore(difficulty, finished, score, stars))
        {
            CommitPrefs();
        }
        // A campaign finish before the Boss makes the next level the resume point; the Boss and
        // other modes leave it unchanged.
        if (finished && gameMode == GameMode.Campaign && level < Level.Boss)
        {
            LastRunningState = level + 1;
        }
    }

    public int GetFinishedLevel(Difficulty difficulty)
    {
        return Array.FindAll(levels, l => l.IsCompletedThisOrBetter(difficulty)).Length;
    }

    public int GetFinishedLevel()
    {
        return Array.FindAll(levels, l => l.IsAnyCompleted()).Length;
    }

    public int GetLevelBestResult(int level)
    {
        return levels[level].GetBestResult().score;
    }

    public void ReportBestCampaignScore()
    {
        int total = 0;
        for (int i = 0; i < levels.Length; i++)
        {
            total += GetLevelBestResult(i);
        }
        Platform.Current.ReportScore(LeaderboardID.campaign, total);
    }

    public float GetDifficultyMultiplier(Difficulty difficulty)
    {
        // Indexed by Difficulty value: 0 gives 1, 1 gives 1.5, 2 gives 2, 3 gives 3; any other
        // value throws IndexOutOfRangeException.
        return new float[] { 1.0f, 1.5f, 2.0f, 3.0f }[(int)difficulty];
    }

    public bool GetMovieAvailability(Level level, LevelStage stage)
    {
        // An Ending movie needs this chapter completed; Intro and other stages follow
        // IsSceneEnabled.
        return stage == LevelStage.Ending ? levels[(int)level].IsAnyCompleted() : IsSceneEnabled(level);
    }

    public bool IsMultiplayerGameMode
    {
        get { return gameMode == GameMode.Multiplayer; }
    }

    public void SetGameMode(GameMode mode)
    {
        gameMode = mode;
    }

    #endregion

    #region Stages

    public void SelectLevel(Level level, LevelStage stage)
    {
        currentLevel = level;
        currentStage = stage;
    }

    public void SetLevelStage(LevelStage stage)
    {
        currentStage = stage;
    }

    public Level GetCurrentLevel()
    {
        return currentLevel;
    }

    public void SetNextMultiplayerLevel()
    {
        // Multiplayer cycles: the Boss wraps to Poland, and any other level goes to the next enum
        // value.
        currentLevel = currentLevel == Level.Boss ? Level.Poland : currentLevel + 1;
    }

    public void LoadNextStageParams(Level level, LevelStage stage, GameMode mode)
    {
        SetGameMode(mode);
        SelectLevel(level, stage);
        LoadNextStage();
    }

    public void LoadNextStage()
    {
        if (currentLevel == Level.Menu)
        {
            Application.LoadLevel(MenuScene);
            return;
        }
        switch (currentStage)
        {
            case LevelStage.Versus:
                // Entering a campaign match records level and difficulty as the resume point; each
                // of the two setters saves the file.
                if (gameMode == GameMode.Campaign)
                {
                    LastRunningState = currentLevel;
                    SaveDifficulty = Difficulty;
                }
                Application.LoadLevel(LevelScenePrefix + currentLevel);
                break;
            // Movie stages; any other stage value loads nothing.
            case LevelStage.Intro:
            case LevelStage.Outro:
            case LevelStage.Ending:
                PlayMovie();
                break;
        }
    }

    void PlayMovie()
    {
        // The file name is built from the level and stage enum names, e.g. Poland_Intro.mp4.
        Handheld.PlayFullScreenMovie(currentLevel + "_" + currentStage + ".mp4");
        AnyCutsceneWatched = true;
        AnyCutsceneWatchedEver = true;
        // The flag is cleared even when ads are removed, so a request does not carry over to a
        // later movie.
        if (advertisementRequest)
        {
            if (ShowAdvertisement)
            {
                AdService.ShowInterstitial();
            }
            advertisementRequest = false;
        }

        // Next stage: Movie mode, or a level at or past GameIntro, goes to the menu. An Intro goes
        // to Versus of the same level. A campaign Outro or Ending before the Boss goes to the next
        // level's Intro. Anything else goes to the menu.
        if (gameMode == GameMode.Movie || currentLevel >= Level.GameIntro)
        {
            SelectLevel(Level.Menu, LevelStage.Intro);
        }
        else if (currentStage == LevelStage.Intro)
        {
            currentStage = LevelStage.Versus;
        }
        else if (gameMode == GameMode.Campaign && currentLevel < Level.Boss)
        {
            SelectLevel(currentLevel + 1, LevelStage.Intro);
        }
        else
        {
            SelectLevel(Level.Menu, LevelStage.Intro);
        }
        // Loads what was just chosen: after an Intro this loads the level scene, and a next-level
        // Intro plays another movie and recurses again.
        LoadNextStage();
    }

    #endregion

    #region Fades

    public bool IsFaded
    {
        // FadeAlpha is clamped, so 1 means fully covered.
        get { return FadeAlpha >= 1f; }
    }

    // The fade's opacity: the fade renderer's alpha, and with fadeSound the sound volume follows it.
    public float FadeAlpha
    {
        get { return fadeRenderer.color.a; }
        set
        {
            Color c = fadeRenderer.color;
            c.a = Mathf.Clamp01(value);
            fadeRenderer.color = c;
            // The sprite is switched off at alpha 0, so a cleared fade draws nothing.
            fadeRenderer.enabled = c.a > 0f;
            if (fadeSound)
            {
                // Volume follows the cover inversely: alpha 0.25 gives volume 0.75.
                AudioListener.volume = 1f - c.a;
            }
        }
    }

    public void ShowFade()
    {
        fadeRenderer.enabled = true;
    }

    public void FadeIn(Action callback, float seconds)
    {
        StartCoroutine(Fade(1f, 0f, callback, seconds));
    }

    public void FadeOut(Action callback, float seconds)
    {
        StartCoroutine(Fade(0f, 1f, callback, seconds));
    }

    IEnumerator Fade(float from, float to, Action callback, float seconds)
    {
        int id = ++fadeId;
        inProgress = true;
        float start = Time.realtimeSinceStartup;
        // Time here is real time, so fades run even when Time.timeScale is 0. With seconds 2, at t
        // 0.5 alpha is a quarter of the way from from to to; a seconds of 0 or less skips the loop
        // and jumps straight to to.
        for (float t = 0; t < seconds; t = Time.realtimeSinceStartup - start)
        {
            FadeAlpha = Mathf.Lerp(from, to, t / seconds);
            yield return null;
            // A replaced fade stops here without setting its end alpha, clearing inProgress or
            // calling back; the newer fade does those.
            if (id != fadeId)
            {
                yield break;
            }
        }
        FadeAlpha = to;
        inProgress = false;
        if (callback != null)
        {
            callback();
        }
    }

    #endregion

    #region Ads and billing

    public void ShowBannerView()
    {
        AdService.ShowBanner();
    }

    public void HideBannerView()
    {
        AdService.HideBanner();
    }

    public void BuyAdsRemove()
    {
        BillingService.Purchase(RemoveAdsProduct, OnPurchase);
    }

    public void BuyFullVersion()
    {
        BillingService.Purchase(FullVersionProduct, OnPurchase);
    }

    public void RestoreTransactions()
    {
        // Each restored product is handled as paid.
        BillingService.Restore(product => OnPurchase(product, true));
    }

    void OnPurchase(string product, bool paid)
    {
        // Only remove_ads is stored; a full-version purchase is only passed on to the menu.
        if (paid && product == RemoveAdsProduct)
        {
            Set(ref adsRemoved, true);
        }
        // Without a MainMenu in the scene the menu is not told; any product other than remove_ads
        // counts as the full version.
        MainMenu menu = FindObjectOfType<MainMenu>();
        if (menu == null)
        {
            return;
        }
        if (product == RemoveAdsProduct)
        {
            menu.OnAdsRemove(paid);
        }
        else
        {
            menu.OnFullVersionBought(paid);
        }
    }

    #endregion
}
