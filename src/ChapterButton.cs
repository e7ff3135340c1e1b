/*
 * Chapter-select button that gates a level behind a lock cover and, when clicked, records its
 * level as the pending selection before swapping the chapter list for the difficulty menu. Locking
 * and unlocking go through the Unlocked setter, which toggles both the cover and the collider that
 * receives input. The parent ChapterSelectMenu is looked up when the button is enabled.
 */
using UnityEngine;

public class ChapterButton : PushButton {
    
    public Level Level;
    public GameObject UnlockCover;
    public GameObject difficultyMenu;
    
    /// <summary>
    /// Resolved on first access with GetComponent and cached, so the Unlocked and ColliderEnabled
    /// setters can be used before or after OnEnable.
    /// </summary>
    public BroadcastCollider Broadcast
    {
        get
        {
            if (bcoll == null) {
                bcoll = GetComponent<BroadcastCollider>();
            }
            return bcoll;
        }
    }
    
    /// <summary>
    /// Write-only: true hides the cover and enables the collider; false shows the cover and
    /// disables the collider, so a locked button cannot be clicked.
    /// </summary>
    public bool Unlocked {
        set {
            if (value) {
                if (DebuggerLog.Menu) {
                    Debug.Log("Level unlocked ", this);
                }
                UnlockCover.SetActive(false);
                Broadcast.collider.enabled = true;
            } else {
                if (DebuggerLog.Menu) {
                    Debug.Log("Level locked ", this);
                }
                UnlockCover.SetActive(true);
                Broadcast.collider.enabled = false;
            }
        }
    }
    
    public bool ColliderEnabled {
        set {
            Broadcast.collider.enabled = value;
        }
    }
    
    public ChapterSelectMenu chapterSelectMenu;
    /// <summary>
    /// Keeps any menu assigned in the inspector; otherwise it tries the direct parent first and
    /// then searches the whole scene.
    /// </summary>
    private void OnEnable()
    {
        if (chapterSelectMenu == null) {
            chapterSelectMenu = transform.parent.GetComponent<ChapterSelectMenu>();
            if (chapterSelectMenu == null) {
                chapterSelectMenu = FindObjectOfType(typeof(ChapterSelectMenu)) as ChapterSelectMenu;
            }
        }
    }    

    public override void OnClick(BaseButton source)
    {
        base.OnClick(source);
        
        // This static must be set before the difficulty menu is activated, because that menu's
        // OnEnable reads SelectedLevel to fill in scores and stars.
        ChapterSelectDifficultyMenu.SelectedLevel = this.Level;
        // Deactivates the grandparent, which holds the chapter list, so only the difficulty menu
        // stays visible.
        transform.parent.parent.gameObject.SetActive(false);
        difficultyMenu.SetActive(true);
	}
}
