using UnityEngine;

// The level's scorer: points go to GameGUI's total; bonusCount counts the bonus notes caught.
public class ScoreEmitter : MonoBehaviour
{
    public static ScoreEmitter Instance { get; private set; }

    public int bonusCount;

    void Awake()
    {
        Instance = this;
    }

    public void IncreaseTotalScore(int points)
    {
        GameGUI.Instance.IncreaseTotalScore(points);
    }
}
