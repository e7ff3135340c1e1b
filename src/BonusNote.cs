using UnityEngine;

// DECLARATION ONLY (issue 7 fills it).
public class BonusNote : Note
{
    public void Use(Vector3 position, int score) { }
}
