/*
 * Base class for menu screens that replace one another by toggling GameObjects. Enabling a menu
 * applies its dim and logo modes and hooks the shared back button to GoBack, and disabling it
 * unhooks the button again. GoBack, whether from the button or from Escape, returns to ParentMenu.
 * Show gives subclasses a delayed elastic pop-in for buttons.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	public PushButton BackButton;
	
	public GameObject ParentMenu;

	public GameObject fredericLogo;

	public SpriteText message;

	public DimMode dimMode = DimMode.Dimmed;
	public DimMode logoMode = DimMode.Normal;
	public enum DimMode {NotVisible, Normal, Dimmed, DontChange}

	public virtual void OnEnable()
	{
		if (DebuggerLog.Menu)
			Debug.LogWarning("ONENABLE " + GetType().Name + "::: " + Time.realtimeSinceStartup);

		ApplyDimMode();
		BackButton.gameObject.SetActive(true);
		// Paired with the removal in OnDisable, so repeated enable cycles do not stack handlers.
		BackButton.Click += GoBack;
	}



	public void UpdateMessage(string msg = null)
	{
		if (DebuggerLog.Multiplayer)
		{
			Debug.Log("IS MULTI " + ProgressManager.Instance.IsMultiplayer+" ... "+(msg == null?"NULL":msg));
		}
		// A null message falls back to the disconnected key. The id is stored on the SpriteText,
		// and its text comes from Localization.current.
		if (msg == null)
		{
			msg = "M_MP_DISCONNECTED";
		}
		if (msg != null && message != null)
		{
			message.localizedId = msg;
			message.UpdateLocalizedString();
			message.Text = Localization.current[msg];
		}
	}

	public virtual void ApplyDimMode()
	{
		if (DimmedFredericMenu.Instance)
		{
			DimmedFredericMenu.Instance.SetDimEnabled(dimMode);
		}
		// Dimmed and DontChange leave the logo as it is.
		switch (logoMode)
		{
			case DimMode.Normal:
				if (fredericLogo != null)
				{
					fredericLogo.SetActive(true);
				}
				break;

			case DimMode.NotVisible:
				if (fredericLogo != null)
				{
					fredericLogo.SetActive(false);
				}
				break;
		}
	}

	protected virtual void OnDisable()
	{
		if (BackButton != null && BackButton.gameObject != null)
		{
			BackButton.gameObject.SetActive(false);
			BackButton.Click -= GoBack;
		}
	}

	protected virtual void GoBack(BaseButton btn)
	{
		// With no ParentMenu, nothing happens here.
		if (ParentMenu != null)
		{
			gameObject.SetActive(false);
			ParentMenu.SetActive(true);
		}
	}

	protected void Show(GameObject target,float delay)
	{
		StartCoroutine(ShowButton(target,delay));
	}

	private IEnumerator ShowButton(GameObject target,float delay)
	{
		float time = 0;
		float totalTime = 1;
		// The final scale is whatever the target has when Show is called. After the delay the
		// target grows from zero over one second with an elastic ease, then snaps to that exact
		// scale because the last step can stop short of it.
		Vector3 localScale = target.transform.localScale;
		target.transform.localScale = Equations.ChangeVector(0,Vector3.zero,localScale,totalTime,Ease.EaseOutElastic);
		yield return new WaitForSeconds(delay);
		while (time <= totalTime)
		{
			
			target.transform.localScale = Equations.ChangeVector(time,Vector3.zero,localScale,totalTime,Ease.EaseOutElastic);
			time += Time.deltaTime;
			yield return 0;
		}
		target.transform.localScale = localScale;
		yield return 0;
	}

	protected virtual void Update()
	{
		// Escape is ignored while TraceCollider input is disabled.
		if (!TraceCollider.Instance.IsDisabled() && Input.GetKeyDown(KeyCode.Escape))
		{
			GoBack(null);
		}
	}
}
