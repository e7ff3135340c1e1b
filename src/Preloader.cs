/*
 * OBBDownloader loads the "00_Preloader" scene as soon as it starts. Preloader then runs a
 * coroutine that sets up ProgressManager, shows the designed sprite on a white background, fades
 * in, waits three seconds, fades out, and opens the menu intro stage. During each fade the
 * coroutine checks the working flag every frame until the onFadeFin callback clears it. Update
 * skips the intro on any key, touch or click, but only while enableFastForward is set and
 * ProgressManager is not in progress.
 */
using System.Collections;
using UnityEngine;

public class OBBDownloader : MonoBehaviour
{
	private void Start()
	{
		StartGame();
	}

	private void StartGame()
	{
		Application.LoadLevel("00_Preloader");
	}
}
public class Preloader : MonoBehaviour
{
	public SpriteRenderer logo;
	public SpriteRenderer designed;
	public GameObject whiteBkg;
	public AudioSource designedAudsio;

	protected bool working;
	protected bool enableFastForward;
	
	private IEnumerator Start()
	{
		working = true;
		ProgressManager.Instance.Initialize();
	
		// Sound fading is turned off for the fade-in and turned back on before the fade-out.
		ProgressManager.Instance.fadeSound = false;
		whiteBkg.SetActive(true);
		designed.gameObject.SetActive(true);
		logo.gameObject.SetActive(false);
		
		working = true;
		ProgressManager.Instance.FadeIn(onFadeFin, 0.5f);
		while(working) 
		{
			yield return 0;
		}
		yield return new WaitForSeconds(3f);
		ProgressManager.Instance.fadeSound = true;
		
		enableFastForward = false;
		working = true;
		ProgressManager.Instance.FadeOut(onFadeFin, 0.5f);
		while(working) 
		{
			yield return 0;
		}
		
		whiteBkg.SetActive(false);
		designed.gameObject.SetActive(false);
		if(DebuggerLog.Global) Debug.Log("DONE");
		
		OnIntroFinished();
	}
	
	private void OnIntroFinished()
	{
		// Selects the menu's intro stage and then loads it, so the selection must happen first.
		ProgressManager.Instance.SelectLevel(Level.Menu, LevelStage.Intro);
		ProgressManager.Instance.LoadNextStage();
	}
	
	private void onFadeFin()
	{
		working = false;
	}
	
	private void Update()
	{
		if(enableFastForward && !ProgressManager.Instance.inProgress)
		{
			if(Input.anyKeyDown || Input.touchCount > 0 || Input.GetMouseButtonDown (0))
			{
				enableFastForward = false;
				StopCoroutine("Start");
				ProgressManager.Instance.fadeSound = true;
				// If the screen is already faded the intro ends at once; otherwise a quicker 0.3
				// second fade-out runs first.
				if(ProgressManager.Instance.IsFaded)	{
					OnIntroFinished();
				}
				else {
					ProgressManager.Instance.FadeOut(OnIntroFinished, 0.3f);
				}
			}
		}
	}
}
