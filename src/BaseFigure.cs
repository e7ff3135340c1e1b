using System.Collections;
using UnityEngine;

// DECLARATION ONLY (issue 7 fills it).
public class BaseFigure : MonoBehaviour
{
    public void GoIdle() { }
    public IEnumerator ReleaseAttack() { yield break; }
    public IEnumerator ReleaseHit() { yield break; }
}
