using System.Collections.Generic;
using UnityEngine;

// One language: its font, and its strings, read from the Resources asset "Messages" + suffix.
public class Language
{
    public int languageId;
    public string fontName;
    public string texName;

    readonly string suffix;
    Dictionary<string, string> messages = new Dictionary<string, string>();

    public Language(int languageId, string name, string suffix, string culture, string dateFormat, bool flag, string fontName, string texName)
    {
        this.languageId = languageId;
        this.suffix = suffix;
        this.fontName = fontName;
        this.texName = texName;
    }

    public void Load()
    {
        MessageAsset asset = (MessageAsset)Resources.Load("Messages" + suffix, typeof(MessageAsset));
        messages.Clear();
        foreach (Message m in asset.Messages)
        {
            messages[m.id] = m.msg;
        }
    }

    public void Unload()
    {
        messages.Clear();
    }

    // The text for the id, or the id itself where the language has none.
    public string this[string id]
    {
        get
        {
            string text;
            return messages.TryGetValue(id, out text) ? text : id;
        }
    }
}
