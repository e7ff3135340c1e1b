// DECLARATION ONLY (issue 5 fills it).
public class Language
{
    public int languageId;
    public string fontName;
    public string texName;

    public Language(int languageId, string name, string suffix, string culture, string dateFormat, bool flag, string fontName, string texName)
    {
        this.languageId = languageId;
        this.fontName = fontName;
        this.texName = texName;
    }

    public void Load() { }
    public void Unload() { }
    public string this[string id] { get { return id; } }
}
