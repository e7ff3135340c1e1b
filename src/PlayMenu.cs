/*
 * Play menu with new-game and continue buttons, shown one after the other on enable. New game
 * swaps this menu for DifficultyMenu. Continue resumes the campaign at the Intro stage of the last
 * running level, with the saved difficulty.
 */
using UnityEngine;

public class PlayMenu : Menu
{
	// in case we need to reference these in PlayMenu:
	public PushButton NewGameButton;
	public PushButton ContinueGameButton;
	public GameObject DifficultyMenu;

	private void Awake()
	{

	}

	public override void OnEnable()
	{
		base.OnEnable();

		// Resets scale so each show starts at full size.
		NewGameButton.transform.localScale = Vector3.one;
		ContinueGameButton.transform.localScale = Vector3.one;

		Show(NewGameButton.gameObject, 0.05f);
		Show(ContinueGameButton.gameObject, 0.1f);
	}

    private void NewGamePushed()
    {
        gameObject.SetActive(false);
        DifficultyMenu.SetActive(true);
    }

    private void ContinueGamePushed()
    {
        LoadNextStage();
    }

    private void LoadNextStage()
    {
        ProgressManager pm = ProgressManager.Instance;
        // Mode, level and difficulty are all set before LoadNextStage is called.
        pm.SetGameMode(GameMode.Campaign);
        pm.SelectLevel(pm.LastRunningState, LevelStage.Intro);
        pm.Difficulty = pm.SaveDifficulty;
        pm.LoadNextStage();
    }
}
