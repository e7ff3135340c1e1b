using UnityEngine;

// Shows at a position and gives its score when touched; untouched, it goes after the time a note
// takes to reach its key.
[RequireComponent(typeof(BroadcastCollider))]
public class BonusNote : Note
{
    int score;

    void Awake()
    {
        GetComponent<BroadcastCollider>().Input += Touched;
    }

    public void Use(Vector3 position, int score)
    {
        this.score = score;
        time = 0;
        InUse = true;
        transform.position = position;
        gameObject.SetActive(true);
    }

    protected override void Update()
    {
        time += Time.deltaTime;
        if (time > PerfectTime)
            Free();
    }

    void Touched(InputPhase inputPhase, BroadcastCollider broadcastCollider)
    {
        if (inputPhase == InputPhase.InputBegan && InUse)
        {
            ScoreEmitter.Instance.IncreaseTotalScore(score);
            ScoreEmitter.Instance.bonusCount++;
            GameGUI.Instance.goldCatch();
            Free();
        }
    }
}
