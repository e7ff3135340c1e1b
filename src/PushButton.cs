using UnityEngine;

// DECLARATION ONLY (issue 5 fills it).
public class PushButton : BaseButton
{
    public BroadcastCollider bcoll;
}
