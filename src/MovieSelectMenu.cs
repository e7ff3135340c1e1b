/*
 * Lists the intro and ending movies as buttons and enables each one from saved availability in
 * Awake. A click starts the chosen movie as a level stage and raises MainMenu.playingMovie so the
 * main menu reopens this menu afterwards. The slider position is kept in a static field and
 * restored each time the menu is enabled.
 */
using UnityEngine;

public class MovieSelectMenu : Menu
{
	public BaseButton[] buttonMovies;
	static float lastPosX = 0;

	public MovieSlider slider;

	protected void Awake()
	{
		SetValues();
		for (int i = 0; i < buttonMovies.Length; i++)
		{
			// The button at index 18 gets no click handler.
			if (i == 18)
				continue;
			buttonMovies[i].Click += MovieSelectMenu_Click;
		}
	}

	void MovieSelectMenu_Click (BaseButton source)
	{
		int index = System.Array.IndexOf(buttonMovies, source);
		if (index < 0)
		{
			Debug.LogWarning("Unknown button");
			return;
		}
		
		Level level = Level.Austria;
		LevelStage stage = LevelStage.Intro;
		
		if (index == 0)
		{//INTRO
			level = Level.GameIntro;
			stage = LevelStage.Intro;
		}
		else
		{
			// After the first button they come in pairs per level: an odd index is the ending and
			// an even index the intro of level (index-1)/2. For example, 3 gives level 1 ending
			// and 4 gives level 1 intro. Poland always plays its intro.
			level = (Level)((index - 1) / 2);
			stage = (index & 1) == 0 ? LevelStage.Intro : LevelStage.Ending;
			if (level == Level.Poland)
				stage = LevelStage.Intro;
		}
		if (DebuggerLog.Menu)
			Debug.Log("PLAYING MOVIE, LEVEL " + level + " , STAGE: " + stage);
		
		lastPosX = slider.transform.localPosition.x;
		ProgressManager.advertisementRequest = true;
		ProgressManager.Instance.SetGameMode(GameMode.Movie);
		ProgressManager.Instance.SelectLevel(level, stage);
		ProgressManager.Instance.LoadNextStage();
		MainMenu.playingMovie = true;
	}

	private void SetValues()
	{
		buttonMovies[0].EnableButton(true);
		// Uses the same index mapping as the click handler, and availability is read only once, in
		// Awake.
		for (int i = 1; i < buttonMovies.Length; i++)
		{
			Level lev = (Level)((i - 1) / 2);
			LevelStage stage = (i & 1) == 0 ? LevelStage.Intro : LevelStage.Ending;
			if (lev == Level.Poland)
				stage = LevelStage.Intro;
			buttonMovies[i].EnableButton(ProgressManager.Instance.GetMovieAvailability(lev, stage));
		}
	}

	public void OnMovieClicked()
	{
		
	}

	public override void OnEnable()
	{
		base.OnEnable();
		slider.SetPos(lastPosX);
	}

	protected override void GoBack(BaseButton btn)
	{
		// Saved before leaving so OnEnable can restore it next time.
		lastPosX = slider.transform.localPosition.x;
		base.GoBack(btn);
	}

}
