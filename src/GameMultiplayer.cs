using UnityEngine;

// DECLARATION ONLY (issue 7 fills it).
public class GameMultiplayer : MonoBehaviour
{
    public static GameMultiplayer Instance { get { return null; } }
    public void Initialize() { }
}
