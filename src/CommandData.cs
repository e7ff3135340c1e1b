using UnityEngine;

// One entry of a level's chart, as NoteEmitter reads it.
[System.Serializable]
public class CommandData
{
    public Command cmd;
    public float time;
    public int path;
    public float length;
    public int slideDirection;
}

// A level's chart: data sorted by time.
public class CommandDataContainer : ScriptableObject
{
    public CommandData[] data;
}
