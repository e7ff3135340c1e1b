/*
 * Multiplayer setup menu. It shows two buttons, and pressing either one schedules hiding them.
 * Once the other side says hello, the menu switches to chapter select in multiplayer mode. Private
 * handlers replay a remote player's focus and selections on the chapter and difficulty menus
 * through their Sim methods. The goback flag, set by GoBack and cleared by Showbuttons, decides
 * what a disconnect does: keep this menu open with a connection-lost message, or return to
 * ParentMenu.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerMenu : Menu 
{
	public ChapterSelectMenu chapterSelectMenu;
	public ChapterSelectDifficultyMenu chapterSelectDifficultyMenu;
	public BaseButton chopinButton;
	public BaseButton opponentButton;

	private bool _startFired = false;

	private bool goback;

	protected void Start () 
	{
		AttachEvents();
	}

	public void AttachEvents()
	{
		// The guard makes the body run once even if AttachEvents is called again.
		if(!_startFired)
		{
			_startFired = true;
		}
	}

	protected void OnDestroy()
	{
	}

	private void Instance_NetwokCommandReceived(MultiplayerCommandData data)
	{
		if(DebuggerLog.Multiplayer)
		{
			// Logging is gated by DebuggerLog.Multiplayer.
			Debug.Log("COMMAND RECEIVED: " + data.command);
		}
	}

	private void OnDifficultyFocusOff(int diff)
	{
		chapterSelectDifficultyMenu.SimFocusOff(diff);
	}

	private void OnDifficultyFocusOn(int diff)
	{
		chapterSelectDifficultyMenu.SimFocusOn(diff);
	}

	private void OnChapterFocusOff(Level level)
	{
		chapterSelectMenu.SimulateLevelFocusOff(level);
	}

	private void OnChapterFocusOn(Level level)
	{
		chapterSelectMenu.SimulateLevelFocusOn(level);
	}

	private void OnHelloClient()
	{
		// Clears the status message before leaving for chapter select.
		UpdateMessage(null);
		ShowChapterSelect(true);
	}

	private void OnHelloServer()
	{
		UpdateMessage(null);
		ShowChapterSelect(true);
	}

	private void ChapterSelected(Level level)
	{
		chapterSelectMenu.SimulateLevelClick(level);
	}

	private void OnChapterSelect()
	{
		chapterSelectDifficultyMenu.gameObject.SetActive(false);
		chapterSelectMenu.gameObject.SetActive(true);
	}

	private void OnDifficultySelected(Difficulty difficulty)
	{
		chapterSelectDifficultyMenu.Simulate(difficulty);
	}

	private void Instance_StateChanged(Multiplayer.MultiplayerState oldStae, Multiplayer.MultiplayerState newState)
	{
		// Any state change clears the message. Only Disconnected changes which menus are shown.
		UpdateMessage(null);
		if(newState == Multiplayer.MultiplayerState.Disconnected)
		{
			chapterSelectMenu.gameObject.SetActive(false);
			chapterSelectDifficultyMenu.gameObject.SetActive(false);
			// goback is true only after a GoBack since the last Showbuttons.
			if(goback)
			{
				if(gameObject.activeInHierarchy)
				{
					Showbuttons();
				}
				else
				{
					// Activating the object triggers OnEnable, which calls Showbuttons, so both
					// branches end with the buttons shown and goback cleared.
					gameObject.SetActive(true);
				}
				UpdateMessage("M_MP_CONNECTION_LOST");
			}
			else
			{
				gameObject.SetActive(false);
				ParentMenu.SetActive(true);
			}
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		Showbuttons();
	}

	public void Showbuttons()
	{
		chopinButton.gameObject.SetActive(true);
		opponentButton.gameObject.SetActive(true);
		// Scale is reset before Show, so each animation starts from 0.85.
		chopinButton.transform.localScale = Vector3.one * 0.85f;
		opponentButton.transform.localScale = Vector3.one * 0.85f;
		Show(chopinButton.gameObject, 0.05f);
		Show(opponentButton.gameObject, 0.1f);
		goback = false;
		// Showing the buttons marks the session as multiplayer.
		ProgressManager.Instance.IsMultiplayer = true;
	}

	public void EnableMultiplayer()
	{
		// message comes from the base Menu; here it is made visible before being cleared.
		message.gameObject.SetActive(true);
		ProgressManager.Instance.IsMultiplayer = true;
		UpdateMessage(null);
	}

	public void ChopinButtonPressed()
	{
		ShowPicker();
	}

	public void OpponentButtonPressed()
	{
		ShowPicker();
	}

	public void ShowPicker()
	{
		// Runs only on an active menu, since Unity cannot start a coroutine on an inactive object.
		if(!gameObject.activeSelf)
		{
			return;
		}
		StartCoroutine(ShowPickerNow());
		if(DebuggerLog.Multiplayer)
		{
			Debug.Log("PICKER INVOKED");
		}
	}

	private IEnumerator ShowPickerNow()
	{
		yield return new WaitForSeconds(0.4f);
		// The menu may have been hidden during the 0.4 s wait.
		if(!gameObject.activeSelf)
		{
			yield break;
		}
		chopinButton.gameObject.SetActive(false);
		opponentButton.gameObject.SetActive(false);
		// Waits two frames before logging the start.
		yield return 0;
		yield return 0;
		if(DebuggerLog.Multiplayer)
		{
			Debug.Log("PICKER IS STARTED");
		}
	}

	private void onConnected(bool status)
	{
		if(status)
		{
			// Invoke is called by method name, so renaming SendHello breaks this call silently.
			Invoke("SendHello", 0.5f);
		}
		else
		{
			GoBack(null);
		}
	}

	private void SendHello()
	{
	}

	public void ShowChapterSelect(bool multiplayer = false)
	{
		// Hides this menu, then sets the mode flag before chapter select is shown.
		gameObject.SetActive(false);
		ProgressManager.Instance.IsMultiplayer = multiplayer;
		chapterSelectMenu.gameObject.SetActive(true);
	}

	protected override void GoBack(BaseButton btn)
	{
		// Records that the user left; Instance_StateChanged reads this on the next disconnect.
		goback = true;
		base.GoBack(btn);
	}
}
