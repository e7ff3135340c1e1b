/*
 * Difficulty picker for the level stored in the static SelectedLevel, which ChapterButton sets
 * before enabling this menu. On enable it fills each of the four rows with score and stars, or
 * hides the row when that difficulty is locked in single player, and then animates the rows in.
 * Choosing a difficulty checks the diamond count against a per-difficulty minimum and either
 * re-enables input or starts the level. Array positions in difficulty are treated as Difficulty
 * enum values throughout.
 */
using UnityEngine;

public class ChapterSelectDifficultyMenu : Menu
{
    public static Level SelectedLevel = Level.Argentina;
    /// <summary>
    /// Indexed by (int)Difficulty; SetValues assumes at least four entries, each with three stars.
    /// </summary>
    public ChapterData[] difficulty;
    public GameObject finishBackground;
    /// <summary>
    /// Zero means the original scale has not been captured yet.
    /// </summary>
    Vector3 finishBkgScale = Vector3.zero;

    public override void OnEnable()
    {
        base.OnEnable();
        SetValues();
        
        // Captures the finish background's authored scale on the first enable only, then restores
        // it on every enable so that a scale changed while the menu was hidden does not carry
        // over.
        if (finishBkgScale.sqrMagnitude < 0.1f) {
            finishBkgScale = finishBackground.transform.localScale;
        }
        finishBackground.transform.localScale = finishBkgScale;
        Show(finishBackground, 0.0f);
        
        // Rows appear one after another at 0.05 s steps: 0.05, 0.10, 0.15 and 0.20 s for four
        // rows.
        for (int i = 0; i < difficulty.Length; i++) {
            difficulty[i].button.transform.parent.localScale = Vector3.one;
            Show(difficulty[i].button.transform.parent.gameObject, 0.05f * (i + 1));
            difficulty[i].button.collider.enabled = true;
        }
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
    }
    
    /// <summary>
    /// Returns the row index of btn. An unknown button logs a warning and maps to 0 rather than -1,
    /// so callers always get a valid index.
    /// </summary>
    int GetButtonDifficulty(BaseButton btn)
    {
        int difficulty = -1;
        for (int i = 0; i < this.difficulty.Length; i++) {
            if (this.difficulty[i].button == btn) {
                difficulty = i;
                break;
            }
        }
        if (difficulty < 0) {
            Debug.LogWarning("Difficulty button not found");
            difficulty = 0;
        }
        return difficulty;
    }
    
    public void SimFocusOn(int diff)
    {
        this.difficulty[diff].button.SimFocusOn();
    }
    
    public void SimFocusOff(int diff)
    {
        this.difficulty[diff].button.SimFocusOff();
    }
    
    /// <summary>
    /// Relies on the Difficulty enum values matching the row order.
    /// </summary>
    public void Simulate(Difficulty diff)
    {
        difficulty[(int)diff].button.SimClick();
    }
    
    /// <summary>
    /// Sends the row index, not the Difficulty enum, to the other player.
    /// </summary>
    void button_FocusOff (BaseButton source)
    {
        Multiplayer.Instance.SendDiffFocusOff(GetButtonDifficulty(source));
    }

    void button_FocusOn (BaseButton source)
    {
        Multiplayer.Instance.SendDiffFocusOn(GetButtonDifficulty(source));        
    }    

    /// <summary>
    /// In multiplayer the back action is ignored; only single player runs the base back handling.
    /// </summary>
    protected override void GoBack(BaseButton btn)
    {
        if (ProgressManager.Instance.IsMultiplayer) {
        } else {
            base.GoBack(btn);
        }
    }
    
    /// <summary>
    /// All four rows are visible in multiplayer. In single player a row is shown only if
    /// IsSceneEnabled allows it for SelectedLevel. For example, starsCount 2 turns on stars 0 and 1
    /// and hides star 2.
    /// </summary>
    private void SetValues()
    {
        for (int i = 0; i < 4; i++) {
            bool enabled = ProgressManager.Instance.IsMultiplayer || ProgressManager.Instance.IsSceneEnabled(SelectedLevel, (Difficulty)i);
            difficulty[i].root.SetActive(enabled);
            if (enabled) {
                difficulty[i].scoreText.Text = ProgressManager.Instance.GetLevelResults((Difficulty)i, SelectedLevel).score.ToString();
                int starsCount = ProgressManager.Instance.GetLevelStarsCount((Difficulty)i, SelectedLevel);
                for (int s = 0; s < 3; s++) {
                    difficulty[i].stars[s].SetActive(s < starsCount);
                }
            }
        }
    }
    
    /// <summary>
    /// Same lookup as GetButtonDifficulty, but falls back to Easy and logs the button.
    /// </summary>
    Difficulty GetDifficultyFromButton(BaseButton button)
    {
        for (int i = 0; i < difficulty.Length; i++) {
            if (difficulty[i].button == button) {
                return (Difficulty)i;
            }
        }
        Debug.LogWarning("Difficulty not found " + button, button);
        return Difficulty.Easy;
    }
    
        
    /// <summary>
    /// Needs at least 1 diamond. With fewer, the level is not started and input is re-enabled
    /// instead; the diamond count is only read here.
    /// </summary>
    public void OnEasyDifficultySelected()
    {
            if(ProgressManager.Instance.GetGameDiamond() < 1)
            {
                TraceCollider.Instance.EnableInput();
            }
            else
            {
                    OnDifficultySelected(Difficulty.Easy);
            }
    }
    
    
    /// <summary>
    /// Same gate as Easy with a minimum of 3 diamonds.
    /// </summary>
    public void OnNormalDifficultySelected()
    {
            if(ProgressManager.Instance.GetGameDiamond() < 3)
            {
                TraceCollider.Instance.EnableInput();
            }else
            {
                    OnDifficultySelected(Difficulty.Normal);
            }
    }
    
    /// <summary>
    /// Same gate with a minimum of 5 diamonds.
    /// </summary>
    public void OnHardDifficultySelected()
    {
            if(ProgressManager.Instance.GetGameDiamond() < 5)
            {
                TraceCollider.Instance.EnableInput();
            }
            else
            {
                    OnDifficultySelected(Difficulty.Hard);
            }
    }
    
    /// <summary>
    /// Same gate with a minimum of 7 diamonds.
    /// </summary>
    public void OnChopinDifficultySelected()
    {
            if(ProgressManager.Instance.GetGameDiamond() < 7)
            {
                TraceCollider.Instance.EnableInput();
            }
            else
            {
                    OnDifficultySelected(Difficulty.Chopin);
            }
    }
       
       /// <summary>
       /// Copies the persistent "ever" flags into the per-run flags, then sets difficulty and
       /// single-chapter mode before selecting the level's Versus stage and loading it, so the
       /// loaded stage sees the new settings.
       /// </summary>
       private void OnDifficultySelected(Difficulty diff)
       {
            if (ProgressManager.Instance.AnyAttackUsedEver) {
                ProgressManager.Instance.AnyAttackUsed = true;
            }
            if (ProgressManager.Instance.AnyCutsceneWatchedEver) {
                ProgressManager.Instance.AnyCutsceneWatched = true;
            }
            ProgressManager.Instance.Difficulty = diff;
            ProgressManager.Instance.SetGameMode(GameMode.SingleChapter);
            ProgressManager.Instance.SelectLevel(SelectedLevel, LevelStage.Versus);
            ProgressManager.Instance.LoadNextStage();
       }
}
