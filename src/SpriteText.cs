using UnityEngine;

// DECLARATION ONLY (issue 5 fills it).
[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
    public string spriteTextTag;
    public string localizedId;
    public string Text { get; set; }
    public void Awake() { }
    public void UpdateLocalizedString() { }
    public void SetFont(TextAsset font, Material material) { }
}
