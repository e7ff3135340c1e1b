/*
 * Runs the title menu. Start hides every sub-menu, and each time the menu is enabled it lays out
 * its own buttons and pops them in. To open a sub-menu it deactivates itself and activates that
 * menu's object. Progress, language, ads and purchases go through the ProgressManager singleton,
 * while sign-in, achievements and leaderboards go through Platform.Current. Update fades a shared
 * gray shader value to match the sign-in state. LateUpdate reacts to the static playingMovie flag
 * that the movie menu sets, so a finished movie leads back to the movie menu rather than this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : Menu
{
	public BaseButton PlayButton;
	public BaseButton ChapterSelectButton;
	public BaseButton CreditsButton;
	public BaseButton HelpButton;
	public BaseButton LanguageButton;
	public BaseButton ControlsButton;
	public BaseButton ExitButton;
	public BaseButton MultiplayerButton;
	public GameObject PlayMenu;
	public GameObject DifficultyMenu;
	public GameObject ChapterSelectionMenu;
	public GameObject LanguageMenu;
	public GameObject chapterSelectDifficultyMenu;
	public GameObject MovieSelectMenu;
	public GameObject ControlMenu;
	public GameObject MultiplayerMenu;
	public GameObject leaderBoardSprite;
	private Material leaderBoardSpriteMaterial;
	/// <summary>
	/// Cached id of the "_gray" shader property; Awake sets it before Update first reads it.
	/// </summary>
	private int grayPropertyID;
	public GameObject buySoundtrackButton;
	public GameObject leaderboardButton;
	public GameObject frederic1Button;
	public GameObject frederic2Button;
	public GameObject googlePlayButton;
	public GameObject removeAds;
	public GameObject restoreTransactions;
	public GameObject buyFullVersion;
	public Transform buttonsLeft;
	public Transform buttonsRight;
	public Animation googlePlayAnimation;
	public Material googlePlayOnOff;
	public GameObject logInOutButton;
	public GameObject[] googleButtons;
	public GameObject[] amazonButtons;
	public ChapterSelectMenu chapterSelectMenu;
	public MultiplayerMenu multiMenu;
	public GameObject TxtDiamond;
	public Sprite[] languages;
	public SpriteRenderer langObject;

	/// <summary>
	/// MovieSelectMenu sets this when a movie starts. It is static, so it outlives this instance,
	/// and LateUpdate clears it when it acts on it.
	/// </summary>
	public static bool playingMovie;

	private SaveGameData _saveGame;
	protected float targetGray = 1.0f;
	/// <summary>
	/// Sign of the per-frame gray step while sign-in is in progress; it flips each time the value
	/// reaches 0 or 1.
	/// </summary>
	protected float dir = 1.0f;
	#region initialization

	/// <summary>
	/// Static, so only the first fade-in of the process tries auto sign-in; every later fade-in
	/// checks the campaign achievements instead.
	/// </summary>
	protected static bool firstRun = true;

	void Awake()
	{
		// Progress is initialized first because the language id applied next is read from it.
		ProgressManager.Instance.Initialize();
		Localization.Instance.ChangeLanguage(ProgressManager.Instance.LanguageID);
		grayPropertyID = Shader.PropertyToID("_gray");
		for (int i = 0; i < amazonButtons.Length; i++)
		{
			// The Amazon buttons stay active but are not rendered.
			amazonButtons[i].renderer.enabled = false;
		}
		frederic2Button.SetActive(false);
		leaderboardButton.SetActive(false);
		restoreTransactions.SetActive(false);
		googlePlayButton.SetActive(false);

		UpdateFlag();
	}

	/// <summary>
	/// Every sub-menu object starts inactive so only this menu shows. The fade-in ends in
	/// onFadeFin.
	/// </summary>
	void Start()
	{
		Debug.Log("---------------->");
		ProgressManager.Instance.UpdateGameTimer();

		if (ProgressManager.Instance.IsMultiplayer)
		{
		}
		BackButton.gameObject.SetActive(false);
		PlayMenu.SetActive(false);
		DifficultyMenu.SetActive(false);
		ChapterSelectionMenu.SetActive(false);
		LanguageMenu.SetActive(false);
		chapterSelectDifficultyMenu.SetActive(false);
		MovieSelectMenu.SetActive(false);
		ControlMenu.SetActive(false);
		MultiplayerMenu.SetActive(false);

		if (playingMovie)
		{
		}
		else
		{
			gameObject.SetActive(true);
		}
		ApplyDimMode();
		ProgressManager.Instance.FadeIn(onFadeFin,0.3f);
	}

	private void onFadeFin()
	{
		if (firstRun)
		{
			if (ProgressManager.Instance.SocialServicesAutoLogin)
			{
				Platform.Current.Authenticate(onAuthComplete);
			}
			firstRun = false;
		}
		else
		{
			// Each difficulty whose finished level count has reached ChapterCount gets its
			// achievement at the full value of 100. This runs on every later fade-in, not just
			// once.
			if (ProgressManager.Instance.GetFinishedLevel(Difficulty.Easy) >= ProgressManager.ChapterCount)
			{
				Platform.Current.SetAchievement(AchievementID.minormaster, 100.0f);
			}
			if (ProgressManager.Instance.GetFinishedLevel(Difficulty.Normal) >= ProgressManager.ChapterCount)
			{
				Platform.Current.SetAchievement(AchievementID.master, 100.0f);
			}
			if (ProgressManager.Instance.GetFinishedLevel(Difficulty.Hard) >= ProgressManager.ChapterCount)
			{
				Platform.Current.SetAchievement(AchievementID.majormaster, 100.0f);
			}
			if (ProgressManager.Instance.GetFinishedLevel(Difficulty.Chopin) >= ProgressManager.ChapterCount)
			{
				Platform.Current.SetAchievement(AchievementID.chopin, 100.0f);
			}
		}
	}

	private void onAuthComplete(bool success)
	{
		if (success)
		{
			SendLeaderboards();
		}
	}

	/// <summary>
	/// Leaderboard ids are treated as consecutive enum values starting at prologue, one per
	/// finished level in order. With 3 finished levels, scores go to prologue, prologue+1 and
	/// prologue+2, each the best result stored for that level index. The best campaign score is
	/// reported after the loop.
	/// </summary>
	public void SendLeaderboards()
	{
		for (int i = 0; i < ProgressManager.Instance.GetFinishedLevel(); i++)
		{
			Platform.Current.ReportScore((LeaderboardID)(((int)LeaderboardID.prologue) + i), ProgressManager.Instance.GetLevelBestResult(i));
		}
		ProgressManager.Instance.ReportBestCampaignScore();
	}

	public void OnGooglePlayButtonPressed()
	{
		// A running slide is turned around in place by negating its speed.
		if (googlePlayAnimation.isPlaying)
		{
			googlePlayAnimation["GameCenterOn"].speed = -googlePlayAnimation["GameCenterOn"].speed;
		}
		else
		{
			// When idle, the panel's local y sets the direction: above -1 it plays in reverse from
			// the end, otherwise forward from the start, so each press moves it to the other end.
			if (googlePlayAnimation.transform.localPosition.y > -1)
			{
				googlePlayAnimation["GameCenterOn"].speed = -1;
				googlePlayAnimation["GameCenterOn"].normalizedTime = 1;
				googlePlayAnimation.Play("GameCenterOn");
			}
			else
			{
				googlePlayAnimation["GameCenterOn"].speed = 1;
				googlePlayAnimation["GameCenterOn"].normalizedTime = 0;
				googlePlayAnimation.Play("GameCenterOn");
			}
		}
	}

	public void UpdateFlag()
	{
		// languages is indexed directly by LanguageID, so it needs one sprite per id.
		langObject.sprite = languages[ProgressManager.Instance.LanguageID];
		var sc = langObject.transform.lossyScale;
		// Dividing the local x and y by the world scale leaves the flag at world scale 1 whatever
		// its parents do. For example, a parent at 0.5 with local 1 gives lossy 0.5, and local
		// becomes 2. A second call divides by about 1 and changes nothing. The check skips this
		// when the world scale is near zero.
		if (sc.sqrMagnitude > 0.01f)
		{
			var localScale = langObject.transform.localScale;
			localScale.x /= sc.x;
			localScale.y /= sc.y;
			langObject.transform.localScale = localScale;
		}
	}

	#endregion

	/// <summary>
	/// An xval of -1 means keep the current x, so an x of exactly -1 cannot be set through this
	/// helper.
	/// </summary>
	private static void SetLocalY(Transform tr, float yval, float xval = -1)
	{
		Vector3 ve = tr.localPosition;
		ve.y = yval;
		if (xval != -1)
		{
			ve.x = xval;
		}
		tr.localPosition = ve;
	}

	/// <summary>
	/// Overrides Menu.OnEnable without calling it, so this menu hides the back button instead of
	/// hooking it. Escape still reaches GoBack through Menu.Update.
	/// </summary>
	public override void OnEnable()
	{
		if (DebuggerLog.Menu) Debug.LogWarning("ONENABLE " + GetType().Name + "::: " + Time.realtimeSinceStartup);
		if (ProgressManager.Instance.IsMultiplayer)
		{
		}
		if (TraceCollider.Instance.IsDisabled())
		{
			TraceCollider.Instance.EnableInput();
		}
		ApplyDimMode();

		BackButton.gameObject.SetActive(false);
		message.gameObject.SetActive(false);
		bool standAlone = Platform.Current.IsPlatform(GamePlatform.Standalone);
		bool android = Platform.Current.IsPlatform(GamePlatform.Android);
		bool win8 = Platform.Current.IsPlatform(GamePlatform.Windows8Store);
		bool disableMain = true;
		// disableMain is true, so the first branch is always taken and every button using
		// buttonScale gets 0.7.
		Vector3 buttonScale = standAlone || disableMain ? Vector3.one * 0.7f : android ? Vector3.one * 0.85f : Vector3.one;
		PlayButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
		ChapterSelectButton.transform.localScale = buttonScale;
		CreditsButton.transform.localScale = buttonScale;
		HelpButton.transform.localScale = buttonScale;
		LanguageButton.transform.localScale = buttonScale;
		MultiplayerButton.transform.localScale = buttonScale;
		leaderboardButton.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		buySoundtrackButton.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		frederic1Button.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		frederic2Button.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		googlePlayButton.transform.localScale = new Vector3(1, 1, 1);
		removeAds.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		restoreTransactions.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		buyFullVersion.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		ControlsButton.transform.localScale = buttonScale;
		ExitButton.transform.localScale = buttonScale;


		// Buttons sit in a fixed column about 1.1 to 1.2 units apart; only PlayButton also has its
		// x moved.
		SetLocalY(PlayButton.transform, 2.3f, 5);
		SetLocalY(ChapterSelectButton.transform, 1.2f, -1);
		SetLocalY(CreditsButton.transform, 0, -1);
		SetLocalY(HelpButton.transform, -1.2f, -1);
		SetLocalY(LanguageButton.transform, -2.4f, -1);
		SetLocalY(ExitButton.transform, -3.5f, -1);

		MultiplayerButton.gameObject.SetActive(false);

		// Standalone and Windows 8 Store builds hide the leaderboard and soundtrack buttons and
		// keep Controls, and Windows 8 Store also hides Exit. All other platforms hide Controls.
		if (standAlone || win8)
		{
			leaderboardButton.SetActive(false);
			buySoundtrackButton.SetActive(false);
			if (win8)
			{
				ExitButton.gameObject.SetActive(false);
			}
		}
		else
		{
			ControlsButton.gameObject.SetActive(false);
		}
		UpdateFlag();
		// Show takes each button's current scale as its target, so the scales above must be set
		// first.
		Show(PlayButton.gameObject, 0.05f);
		Show(ChapterSelectButton.gameObject, 0.1f);
		float delay = 0.15f;
		// Pop-ins are staggered 0.05 s apart. On standalone or Windows 8 Store, Controls takes the
		// 0.15 slot and later buttons shift by 0.05, so Credits starts at 0.2 instead of 0.15.
		if (standAlone || win8)
		{
			Show(ControlsButton.gameObject, 0.15f);
			delay += 0.05f;
		}
		Show(CreditsButton.gameObject, delay);
		Show(LanguageButton.gameObject, delay + 0.05f);
		Show(HelpButton.gameObject, delay + 0.1f);

		// Exit is animated only on standalone and Android, and the delay grows again. On
		// standalone the store buttons therefore start at 0.25 + 0.15 = 0.4 s.
		if (standAlone || android)
		{
			delay += 0.05f;
			Show(ExitButton.gameObject, delay + 0.1f);
		}

		Show(leaderboardButton, delay + 0.15f);
		Show(googlePlayButton, delay + 0.15f);
		Show(removeAds, delay + 0.175f);
		Show(buyFullVersion, delay + 0.175f);
		Show(restoreTransactions, delay + 0.2f);
		Show(frederic1Button, delay + 0.25f);

		// These run their Show animations even though they are deactivated here, because the
		// coroutines belong to this component.
		buyFullVersion.SetActive(false);
		buySoundtrackButton.SetActive(false);
		// Arriving at the main menu always ends multiplayer mode.
		ProgressManager.Instance.IsMultiplayer = false;
		message.gameObject.SetActive(false);
		// The remove-ads button and the banner follow ShowAdvertisement; OnAdsRemove later toggles
		// the same pair.
		if (!ProgressManager.Instance.ShowAdvertisement)
		{
			removeAds.SetActive(false);
		}
		else
		{
			ProgressManager.Instance.ShowBannerView();
		}

		TxtDiamond.GetComponent<SpriteText>().Text = ProgressManager.Instance.GetGameDiamond().ToString();
	}

	public void OnAdsRemove(bool status)
	{
		// status true means ads were removed, so both the button and the banner are hidden.
		removeAds.SetActive(!status);
		if (status)
		{
			ProgressManager.Instance.HideBannerView();
		}
		else
		{
			ProgressManager.Instance.ShowBannerView();
		}
	}

	IEnumerator ShowChapterSelectWait()
	{
		// Multiplayer is attached and enabled one frame before chapter select opens in multiplayer
		// mode.
		multiMenu.AttachEvents();
		multiMenu.EnableMultiplayer();
		yield return 0;
		ShowChapterSelect(true);
	}

	#region Callbacks

	private void MultiplayerButtonPressed()
	{
		// Each switch deactivates this object first. Menu.OnDisable then hides the back button
		// before the target menu's OnEnable runs.
		gameObject.SetActive(false);
		multiMenu.EnableMultiplayer();
		MultiplayerMenu.SetActive(true);
	}

	private void PlayButtonPressed()
	{
		ShowChapterSelect();
	}

	private void ChapterSelectPressed()
	{
		// Sets the static SelectedLevel to Level.Austria before the difficulty menu opens.
		ChapterSelectDifficultyMenu.SelectedLevel = Level.Austria;
		gameObject.SetActive(false);
		chapterSelectDifficultyMenu.SetActive(true);
	}

	private void ShowChapterSelect(bool multiplayer = false)
	{
		gameObject.SetActive(false);
		// The flag is set before activation because SetActive runs the chapter menu's OnEnable
		// immediately.
		ProgressManager.Instance.IsMultiplayer = multiplayer;
		ChapterSelectionMenu.SetActive(true);
	}

	private void CreditsButtonPressed()
	{
		// Credits and help load as level stages: select the stage, then LoadNextStage.
		ProgressManager.Instance.SelectLevel(Level.MenuCredits, LevelStage.Intro);
		ProgressManager.Instance.LoadNextStage();
	}

	private void HelpButtonPressed()
	{
		ProgressManager.Instance.SelectLevel(Level.MenuHelp, LevelStage.Intro);
		ProgressManager.Instance.LoadNextStage();
	}

	private void LanguageButtonPressed()
	{
		// Does nothing off Android; on Android it calls the static JavaMore method on the named
		// Java class.
		if (Application.platform == RuntimePlatform.Android)
		{
			using (AndroidJavaClass ajc = new AndroidJavaClass("com.draledex.xbdmx2dygl.egame.UnityPlayerNativeActivity"))
			{
				ajc.CallStatic("JavaMore");
			}
		}
	}

	public void OnGameCenterButtonPressed()
	{
		// More than two touches at press time opens achievements; otherwise it opens leaderboards.
		if (Input.touchCount > 2)
		{
			Platform.Current.ShowAchievements();
		}
		else
		{
			Platform.Current.ShowLeaderboards();
		}
	}

	void LateUpdate()
	{
		// The flag is cleared before the switch, so the movie menu is opened only once per movie,
		// with the back button visible.
		if (playingMovie)
		{
			playingMovie = false;
			gameObject.SetActive(false);
			MovieSelectMenu.SetActive(true);
			BackButton.gameObject.SetActive(true);
		}
	}

	protected override void Update()
	{
		base.Update();
		// Transition for button gray state		
		float newVal = leaderBoardSprite.renderer.sharedMaterial.GetFloat(grayPropertyID);
		if (Platform.Current.Authenticated)
		{
			targetGray = 0;
			// Signed in eases toward 0 and idle eases toward 1. Each frame covers Time.deltaTime*3
			// of the remaining gap, about 5% at 60 fps.
			newVal = Mathf.Lerp(newVal, targetGray, Time.deltaTime * 3);
		}
		else if (Platform.Current.AuthenticationInProgress)
		{
			// While sign-in is pending the value moves linearly at 2 units per second, bouncing
			// between 0 and 1, so one sweep takes half a second.
			newVal += Time.deltaTime * 2 * dir;
			if (newVal >= 1)
			{
				dir = -dir;
				newVal = 1;
			}
			else if (newVal <= 0)
			{
				dir = -dir;
				newVal = 0;
			}
		}
		else
		{
			targetGray = 1;
			newVal = Mathf.Lerp(newVal, targetGray, Time.deltaTime * 3);
		}
		leaderBoardSprite.renderer.sharedMaterial.SetFloat(grayPropertyID, newVal);


		// Set gray level of Google Button
		googlePlayOnOff.SetFloat(grayPropertyID, newVal);
	}

	public void OnBuySoundtrack()
	{
		Application.OpenURL("https://itunes.apple.com/album/id875315637");
	}

	public void OnBuyFrederic()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.musicgame");
	}

	public void OnBuyFrederic2Full()
	{
		Debug.Log("OnBuyFrederic2FULL");
		Application.OpenURL("https://itunes.apple.com/app/id838880009");
	}

	public void OnFEButton()
	{
		Application.OpenURL("http://games.examplestudio.example");
	}

	public void ControlsButtonPressed()
	{
		if (DebuggerLog.Global) Debug.Log("Controls");
		gameObject.SetActive(false);
		ControlMenu.SetActive(true);
	}

	public void ExitButtonPressed()
	{
		// Exit takes the same path as Escape.
		GoBack(null);
	}

	protected override void GoBack(BaseButton btn)
	{
		// Menu.GoBack runs first and switches to ParentMenu if one is set; then, on Android only,
		// the native JavaExit is called.
		base.GoBack(btn);
		if (DebuggerLog.Global) Debug.Log("Exiting...");

		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("Exiting");
			if (Application.platform == RuntimePlatform.Android)
			{
				using (AndroidJavaClass ajc = new AndroidJavaClass("com.draledex.xbdmx2dygl.egame.UnityPlayerNativeActivity"))
				{
					ajc.CallStatic("JavaExit");
				}
			}
		}
	}

	#endregion

	#region google play login button 

	private void OnGooglePlayLoginButtonPressed()
	{
		// Presses are ignored while sign-in is pending.
		if (Platform.Current.AuthenticationInProgress)
		{
			return;
		}
		if (Platform.Current.Authenticated)
		{
			Platform.Current.SignOut();
			// Clearing auto-login keeps the next launch from signing in by itself; onAuth sets it
			// again after a successful manual sign-in.
			ProgressManager.Instance.SocialServicesAutoLogin = false;
		}
		else
		{
			Platform.Current.Authenticate(onAuth);
		}
	}

	private void onAuth(bool status)
	{
		if (status)
		{
			ProgressManager.Instance.SocialServicesAutoLogin = true;
		}
	}

	public void OnGooglePlayLeaderboardsButtonPressed()
	{
		Social.ShowLeaderboardUI();
	}

	public void OnGooglePlayAchievementsButtonPressed()
	{
		Social.ShowAchievementsUI();
	}

	#endregion

	#region removeads,buyfull,restore

	public void RemoveAdsPressed()
	{
		ProgressManager.Instance.BuyAdsRemove();
	}

	public void BuyFullPressed()
	{
		ProgressManager.Instance.BuyFullVersion();
	}

	public void RestoreTransactionPressed()
	{
		ProgressManager.Instance.RestoreTransactions();
	}

	public void OnFullVersionBought(bool state)
	{
		buyFullVersion.SetActive(!state);
	}

	#endregion
	void SavePrefs()
	{
		// A new commit starts only when none is still working; the last SaveGameData is kept so
		// its IsWorking state can be checked.
		if (_saveGame != null && _saveGame.IsWorking)
			return;
		_saveGame = ProgressManager.Instance.CommitPrefs();
	}
}
