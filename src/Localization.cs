/*
 * Singleton that chooses the UI language, loads that language's resources and re-localizes every
 * SpriteText. On first access the constructor adopts the system language unless the player forced
 * one, storing the id in ProgressManager. ChangeLanguage unloads the old language, loads the new
 * one and raises LanguageChanged. If no handler marks the text as updated, it falls back to
 * UpdateTextStrings, which swaps fonts on "main"-tagged texts and then refreshes all localized
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization
{
    /// <summary>
    /// Each constant is also the index of that language in the languages array.
    /// </summary>
    public static class LanguageID
    {
        public const int English  = 0;
        public const int German   = 1;
        public const int Espaniol = 2;
        public const int French   = 3;
        public const int Italian  = 4;
        public const int Polish   = 5;
        public const int Russian  = 6;
        public const int Japanise = 7;
        public const int Chinese  = 8;
        
    }
	
    /// <summary>
    /// Created lazily on first Instance access, so the constructor reads ProgressManager at that
    /// moment.
    /// </summary>
    private static Localization instance = null;
    public static Localization Instance {
        get {
            if (instance == null) {
                instance = new Localization();
            }
            return instance;
        }
    }
    
    public class LanguageChangedArgs
    {
        public Language current;
        /// <summary>
        /// Set to true by a LanguageChanged handler that has refreshed the texts itself, which
        /// makes ChangeLanguage skip UpdateTextStrings.
        /// </summary>
        public bool spriteTextUpdated;
        
        public LanguageChangedArgs(Language current)
        {
            this.current = current;
            this.spriteTextUpdated = false;
        }        
    }
    public delegate void LanguaugeChangedEventHandler(LanguageChangedArgs args);
    public event LanguaugeChangedEventHandler LanguageChanged;
    
    protected void OnLanguageChanged(LanguageChangedArgs args)
    {
        if (LanguageChanged != null) {
            LanguageChanged(args);
        }
    }
    
    /// <summary>
    /// Entry order must match the LanguageID constants, because ProgressManager.LanguageID is used
    /// directly as an index here.
    /// </summary>
    public Language[] languages = new Language[] {
        new Language (
            LanguageID.English, "English", "_EN", "en-GB",
            "ddd, MMM d, HH:mm",
            false, "GeosansLight", "GeosansLight"),
        new Language (
            LanguageID.German, "German", "_DE", "de-DE",
            "ddd, MMM d, HH:mm",
            false, "GeosansLight", "GeosansLight"),
        new Language (
            LanguageID.Espaniol, "Espaniol", "_ES", "es-ES",
            "ddd, MMM d, HH:mm",
            false, "GeosansLight", "GeosansLight"),
        new Language (
            LanguageID.French, "French", "_FR", "fr-FR",
            "ddd, MMM d, HH:mm",
            false, "GeosansLight", "GeosansLight"),
        new Language (
            LanguageID.Italian, "Italian", "_IT", "it-IT",
            "ddd, MMM d, HH:mm",
            false, "GeosansLight", "GeosansLight"),
        new Language (
            LanguageID.Polish, "Polski", "_PL", "pl-Pl",
            "ddd, MMM d yyyy, HH:mm",
            false, "gothic", "gothic_0"),
        new Language (
            LanguageID.Russian, "Russian", "_RU", "ru-RU",
            "ddd, MMM d, HH:mm",
            false, "font_ru", "font_ru_0"),
        new Language (
            LanguageID.Japanise, "Japanise", "_JP", "jp-JP",
            "ddd, MMM d, HH:mm",
            true, "font_jp", "font_jp_0"),
        new Language (
            LanguageID.Chinese, "Chinese", "_CH", "ch-CH",
            "ddd, MMM d, HH:mm",
            false, "font_ch", "font_ch_0") 
	};

    
    public static Language current;
    private int prevLang;
    
    /// <summary>
    /// Unless the language was forced, the saved id is replaced by the system language. The stored
    /// id then selects and loads the current language.
    /// </summary>
    public Localization() {
        if (!ProgressManager.Instance.LanguageForced) {      
            int tmpLangId = GetSystemLanguage();
            if (tmpLangId != ProgressManager.Instance.LanguageID) {
                ProgressManager.Instance.LanguageID = tmpLangId;
                ProgressManager.Instance.LanguageForced = false;
            }
        }
        
        current = languages[ProgressManager.Instance.LanguageID];
        current.Load();	
    }

    /// <summary>
    /// Falls back to English as the previous language when none is loaded yet. The order is unload,
    /// store id, load, notify, and then refresh only if no handler already did.
    /// </summary>
    public void ChangeLanguage(int languageID)
    {                            
        if (current != null) {
            prevLang = current.languageId;
            current.Unload();
        } else {
            prevLang = LanguageID.English;
        }   
        if (DebuggerLog.Localization) {
            Debug.Log("Previous language: " + prevLang);
        }
        ProgressManager.Instance.LanguageID = languageID;

        current = languages[languageID];
        current.Load();
        LanguageChangedArgs args = new LanguageChangedArgs(current);
        OnLanguageChanged(args);
        
        
        if (args.spriteTextUpdated == false) {
            UpdateTextStrings(languageID);  
        }
    }
    
    private bool NeedRefreshFonts()
    { 
        return true;
    }
    
    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so texts on hidden menus are updated
    /// too.
    /// </summary>
    public void UpdateTextStrings(int langId)
    {
        SpriteText[] array = Resources.FindObjectsOfTypeAll(typeof(SpriteText)) as SpriteText[];
        
         Dictionary<string, LocalizableFontInfo> dict = new Dictionary<string, LocalizableFontInfo>();
        
        if (NeedRefreshFonts()) {
            for(int i=0; i<array.Length; i++) {  
                // Skips hidden editor-only objects, untagged texts and texts without a material.
                if(array[i].hideFlags == HideFlags.HideAndDontSave || array[i].hideFlags == HideFlags.NotEditable || string.IsNullOrEmpty(array[i].spriteTextTag) || array[i].renderer.sharedMaterial == null) {
                    continue;
                }
                
                switch(array[i].spriteTextTag) {
                    case "main":
                    {
                        LocalizableFontInfo info = null;
                        // The font is loaded once per tag and reused. With fontName F and texName
                        // T, the texture comes from Fonts/F/T and the font asset from Fonts/F/F.
                        if (!dict.TryGetValue(array[i].spriteTextTag, out info)) {
                            info = new LocalizableFontInfo();
                            
                            string path = string.Format("Fonts/{0}/{1}", current.fontName, current.texName);
                            info.texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
                            if (info.texture == null) {
                                if (DebuggerLog.Localization) {
                                    Debug.LogWarning(string.Format("Texture \"{0}\" not found", path), array[i]);
                                }
                            }
                            
                            path = string.Format("Fonts/{0}/{0}", current.fontName);
                            info.fontAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
                            if (info.fontAsset == null) {
                                if (DebuggerLog.Localization) {
                                    Debug.LogWarning(string.Format("Font asset \"{0}\" not found", path), array[i]);
                                }
                            }
                            dict.Add(array[i].spriteTextTag, info);
                        }
                        
                        // If either resource is missing, this text keeps its current font; the
                        // cached entry stays empty, so later "main" texts are skipped as well.
                        if (info.fontAsset == null || info.texture == null) {
                            if (DebuggerLog.Localization) {
                                Debug.Log(string.Format("Omitting {0}", array[i].name), array[i]);
                            }
                            break;
                        }
                        
                        
                        // This changes the shared material, which affects every renderer using it,
                        // not just this text.
                        array[i].renderer.sharedMaterial.mainTexture = info.texture;
                        
                        array[i].Awake();
                        array[i].SetFont(info.fontAsset, array[i].renderer.sharedMaterial);
                    } break;
                    
                    default:
                    {
                        if (DebuggerLog.Localization) {
                            Debug.Log(string.Format("Unknown tag \"{0}\"", array[i].spriteTextTag));
                        }
                    } break;
                }
            }
            
            // Frees assets, such as the previous language's font textures, that nothing references
            // anymore.
            Resources.UnloadUnusedAssets();
        }
        
        // Runs over all texts, including those skipped above; only the "NotUpdate" tag opts out.
        for(int j=0; j<array.Length; j++) {  
            if (array[j].spriteTextTag == "NotUpdate") continue;
            array[j].UpdateLocalizedString();
        }
    }
    
    public class LocalizableFontInfo
    {
        public Texture2D texture;
        public TextAsset fontAsset;
    }
    
    
    private void UpdateSpriteFont(SpriteText spriteText)
    {
    }
    
	/// <summary>
	/// Any system language without its own entry falls back to English.
	/// </summary>
	public static int GetSystemLanguage () {
        switch (Application.systemLanguage) {
        case SystemLanguage.English:
            return LanguageID.English;
        case SystemLanguage.German:
            return LanguageID.German;
        case SystemLanguage.Spanish:
            return LanguageID.Espaniol;		
        case SystemLanguage.French:
            return LanguageID.French;
        case SystemLanguage.Italian:
            return LanguageID.Italian;
        case SystemLanguage.Polish:
            return LanguageID.Polish;
        case SystemLanguage.Russian:
            return LanguageID.Russian;
        case SystemLanguage.Japanese:
            return LanguageID.Japanise;
        case SystemLanguage.Chinese:
            return LanguageID.Chinese;
        default:
            return LanguageID.English;
        }
	}
	
}
