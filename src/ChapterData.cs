/*
 * Serializable group of references for one row of the difficulty menu.
 */
using UnityEngine;

[System.Serializable]
public class ChapterData
{
    public GameObject root;
    public PushButton button;
    public SpriteText scoreText;
    public GameObject[] stars;
}
