using UnityEngine;

// DECLARATION ONLY (issue 7 fills it).
public class ScoreEmitter : MonoBehaviour
{
    public static ScoreEmitter Instance { get { return null; } }
    public int bonusCount;
    public void IncreaseTotalScore(int points) { }
}
