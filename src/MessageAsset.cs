/*
 * ScriptableObject holding a serialized list of id and message string pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Message
{
    public string id, msg;
}

public class MessageAsset : ScriptableObject
{
    public List<Message> Messages;

    /// <summary>
    /// Has an empty body.
    /// </summary>
    public void Initialize()
    {  
    }
}
