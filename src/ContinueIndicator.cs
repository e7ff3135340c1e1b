/*
 * Shows which level and difficulty a saved run will continue from, by choosing a level sprite and
 * activating one of four difficulty markers whenever the object is enabled.
 */
using UnityEngine;

public class ContinueIndicator : MonoBehaviour {
    
    public Sprite[] levelSprites;
    public GameObject[] difficulties;
    public SpriteRenderer spriteRen;
    
    public void OnEnable()
    {
        int state = (int)ProgressManager.Instance.LastRunningState;
        if (DebuggerLog.Menu) {
            Debug.Log("LEVEL " + state);
        }
        // An out-of-range saved state falls back to the first sprite instead of throwing.
        if (state < 0 || state >= levelSprites.Length) {
            state = 0;
        }
        spriteRen.sprite = levelSprites[state];

        int difficulty = (int)ProgressManager.Instance.SaveDifficulty;
        // Exactly one of the first four markers is active when SaveDifficulty is 0 to 3; any other
        // value hides all four.
        for (int i = 0; i < 4; i++) {
            difficulties[i].SetActive(i == difficulty);
        }
    }
}
