/*
 * Holds a note lane's line renderer, its bezier control transforms and its timing-window markers,
 * and plays the lane's "Shake" clip. A looping request is kept alive by LateUpdate, which restarts
 * the clip until StopShakeAnimation clears the flag.
 */
using Enums;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class NotePath : MonoBehaviour
{
	public LineRenderer lineRenderer;

	// Animation that should be played before release note
	private static readonly string shakeAnimation = "Shake";

	public Transform[] bezierPathPoints;

	public Transform enterKey_PreGood;
	public Transform preExcellent;
	public Transform perfect;
	public Transform postExcellent;
	public Transform postGood;
	public Transform exitKey;
	public Transform endPath;

	public Animation animationComponent;

	private bool loopAnimation;

	/// <summary>
	/// Passing false plays once but leaves an earlier loop running; only StopShakeAnimation ends
	/// looping, and it lets the current play finish.
	/// </summary>
	public void PlayShakeAnimation(bool loop)
	{
		if (loop)
			loopAnimation = true;

		animationComponent.Play(shakeAnimation);
	}

	// Stop shake animation
	public void StopShakeAnimation()
	{
		loopAnimation = false;
	}

	// Update is called once per frame
	void LateUpdate()
	{
		// Restarts the clip on every frame where it has stopped while looping is on.
		if (loopAnimation && !animationComponent.isPlaying)
		{
			animationComponent.Play(shakeAnimation);
		}
	}
}
