/*
 * Shows, hides or darkens the sprite behind the menus, as each menu's DimMode asks. Other code
 * reaches the one placed in the scene through Instance.
 */
using UnityEngine;

// The figure behind the menus: hidden, shown plain or darkened as each menu asks.
[RequireComponent(typeof(SpriteRenderer))]
public class DimmedFredericMenu : MonoBehaviour
{
    /// <summary>
    /// A sprite's color multiplies its texture, so this darkens each color channel while keeping
    /// full opacity.
    /// </summary>
    static readonly Color DimmedColor = new Color(0.35f, 0.35f, 0.35f, 1f);

    static DimmedFredericMenu instance;

    public static DimmedFredericMenu Instance
    {
        get
        {
            // The search runs on first use and the result is cached. If the scene has none, null
            // is returned and the search runs again on every access.
            if (instance == null)
            {
                instance = FindObjectOfType<DimmedFredericMenu>();
            }
            return instance;
        }
    }

    public void SetDimEnabled(Menu.DimMode mode)
    {
        SpriteRenderer figure = GetComponent<SpriteRenderer>();
        switch (mode)
        {
            case Menu.DimMode.NotVisible:
                figure.enabled = false;
                break;
            case Menu.DimMode.Normal:
                figure.enabled = true;
                figure.color = Color.white;
                break;
            case Menu.DimMode.Dimmed:
                figure.enabled = true;
                figure.color = DimmedColor;
                break;
        }
    }
}
