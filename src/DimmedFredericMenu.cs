using UnityEngine;

// DECLARATION ONLY (issue 5 fills it).
public class DimmedFredericMenu : MonoBehaviour
{
    public static DimmedFredericMenu Instance { get { return null; } }
    public void SetDimEnabled(Menu.DimMode mode) { }
}
