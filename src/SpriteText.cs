using UnityEngine;

// A text drawn with a sprite font; with a localizedId it shows the current language's string.
[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
    public string spriteTextTag;
    public string localizedId;
    public TextAsset font;

    public string Text { get; set; }

    public void Awake()
    {
        if (Localization.current != null)
        {
            UpdateLocalizedString();
        }
    }

    public void UpdateLocalizedString()
    {
        if (!string.IsNullOrEmpty(localizedId))
        {
            Text = Localization.current[localizedId];
        }
    }

    public void SetFont(TextAsset font, Material material)
    {
        this.font = font;
        renderer.sharedMaterial = material;
    }
}
