using System.Collections;
using UnityEngine;

// A fighter of the special attack: plays its animation of each move to the end.
[RequireComponent(typeof(Animation))]
public class BaseFigure : MonoBehaviour
{
    public void GoIdle()
    {
        animation.Stop();
    }

    public IEnumerator ReleaseAttack()
    {
        return Play("ReleaseAttack");
    }

    public IEnumerator ReleaseHit()
    {
        return Play("ReleaseHit");
    }

    IEnumerator Play(string clip)
    {
        animation.Play(clip);
        while (animation.isPlaying)
            yield return null;
    }
}
