using UnityEngine;

// The background of a special attack: GameGUI shows it and plays its animation.
public class Special : MonoBehaviour
{
}
