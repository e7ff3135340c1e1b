/*
 * Component whose Awake has an empty body, so it does nothing on its own.
 */
using UnityEngine;

public class PlatformDependantOverride : MonoBehaviour
{
    void Awake()
    {
    }
}
