/*
 * Loads translations from XML into a table of language id to tag to text. A translations.xml file
 * in the persistent data path is preferred, and the bundled TextAsset is used when that file is
 * missing or empty. The manager tracks the system, saved and current language ids, where the saved
 * value "system" follows the device locale and is checked again when the app resumes. Lookups fall
 * back from the full locale to its two-letter prefix, then to English, and return the tag itself
 * when no text is found. Texts load lazily on the first lookup; language changes are stored in
 * PlayerPrefs under "language".
 */
using System;
using SBS.XML;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance;

    public TextAsset localizationFile;
    protected string systemLangId = "en";
    protected string currentLangId;
    protected string savedLangId;

    /// <summary>
    /// Outer keys are the id attributes of the language nodes; inner keys are entry tag names. The
    /// table is empty until ReloadTexts runs.
    /// </summary>
    protected Dictionary<string, Dictionary<string, string>> strings = new Dictionary<string, Dictionary<string, string>>();

    public delegate void onChangeLanguage();
    /// <summary>
    /// Fired every time the CurrentLangId setter runs, whether or not the value changed.
    /// </summary>
    public static onChangeLanguage changeLanguageDelegate;

    public string SystemLangId
    {
        get{ return systemLangId; }
    }

    public string CurrentLangId
    {
        get{ return currentLangId; }
        set
        {
            currentLangId = value;

            // An id falls back to "en" when neither it nor its two-letter prefix is loaded. For
            // example, "pt_br" is kept if "pt" exists, and any id falls back while no texts are
            // loaded yet.
            if (!LanguageIsDefined(currentLangId))
            {
                currentLangId = "en";
            }

            if (changeLanguageDelegate != null)
            {
                changeLanguageDelegate();
            }
        }
    }

    public string SavedLangId
    {
        get{ return savedLangId; }
        set{ savedLangId = value; }
    }

    public string CurrentLangID_TwoChars
    {
        get
        {
            string langId = CurrentLangId.ToLower();
            // Only an exact match is kept, cut to two characters. "es_mx" becomes "es" if "es_mx"
            // itself is loaded, but "en" if only "es" is.
            if (LanguageIsDefined(langId, true))
            {
                langId = langId.Substring(0, 2);
            }
            else
            {
                langId = "en";
            }

            return langId;
        }
    }

    private void Awake()
    {
        LocalizationManager.Instance = this;
        
        systemLangId = GetSystemLangId();
        savedLangId = PlayerPrefs.GetString("language", "system");
        // The saved value may be the "system" sentinel; the resulting id is not validated here
        // because no texts are loaded yet.
        currentLangId = savedLangId.Equals("system") ? systemLangId : savedLangId;
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused && GameManager.Instance != null)
        {
            systemLangId = GetSystemLangId();

            // Switches only when the saved choice is "system", the device locale is supported, and
            // it differs from the current language.
            if (LanguageIsDefined(systemLangId) && savedLangId.Equals("system"))
            {
                if (currentLangId != systemLangId)
                {
                    ChangeLanguage("system"); //Refresca todos los textos del juego por si el cambio ha ocurrido con el juego abierto Y esta en sistema
                }
            }
        }
    }

    private string LoadFile(string fileName)
    {
        string textPath = Path.Combine(Application.persistentDataPath, fileName);
        // An empty result makes ReloadTexts fall back to the bundled asset.
        if (!File.Exists(textPath))
            return string.Empty;


        StreamReader sr = new StreamReader(textPath);

        string text = string.Empty;

		using (sr)
        {
            text = sr.ReadToEnd();
        }

        sr.Close();

        return text;
    }

    private string GetSystemLangId()
    {
        return PluginsUtils.GetLocale();
    }

    public bool LanguageIsDefined(string langId, bool avoidCheckSubString = false)
    {
        bool result = strings.ContainsKey(langId);
        // For example, "fr_ca" counts as defined if "fr_ca" or "fr" is loaded; avoidCheckSubString
        // restricts the check to an exact match.
        if (!result && langId.Length > 2 && !avoidCheckSubString)
        {
            result = strings.ContainsKey(langId.Substring(0, 2));
        }
        return result;
    }

    public void ReloadTexts()
    {
        string localizationContent = LoadFile("translations.xml");
        XMLReader reader = new XMLReader();
        XMLNode nodes;
        if (localizationContent.Length > 0)
        {
            // The document root's first child is the top element; each of its children is one
            // language node.
            nodes = reader.read(localizationContent).children[0] as XMLNode;
        }
        else
        {
            nodes = reader.read(localizationFile.text).children[0] as XMLNode;
        }

        strings = new Dictionary<string, Dictionary<string, string>>();
        foreach (XMLNode node in nodes.children)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // For a duplicate language id the first node wins, and for a duplicate tag within a
            // language the first entry wins.
            if (strings.ContainsKey(node.attributes["id"]))
                continue;
            foreach (XMLNode entry in node.children)
            {
                if (values.ContainsKey(entry.tagName))
                    continue;

                values.Add(entry.tagName, entry.cdata);                
            }
            strings.Add(node.attributes["id"], values);
        }

        // The current language is checked again only after the persistent file was loaded, not
        // after the bundled asset.
        if (localizationContent != string.Empty)
        {
            if (!LanguageIsDefined(currentLangId))
            {
                currentLangId = "en";
            }
        }
    }

    public void ChangeLanguage(string langId)
    {
        if (langId.Equals("system"))
        {
            CurrentLangId = systemLangId;
        }
        else
        {
            CurrentLangId = langId;
        }

        // The saved id keeps the "system" sentinel while CurrentLangId holds a concrete id, so
        // later resumes can still follow device changes.
        savedLangId = langId;
        PlayerPrefs.SetString("language", savedLangId);
        PlayerPrefs.Save();

        OnChangeLanguage();
    }

    public void OnChangeLanguage()
    {
        // With a UI manager present, two screens are refreshed directly, in addition to the
        // delegate the setter already fired.
        if (UIManager.Instance == null) { return; }

        UIManager.Instance.Get<UIMain>().OnChangeLanguage();
        UIManager.Instance.Get<UIOptionsPage>().OnChangeLanguage();
    }

        public string GetLocaleString(string str)
        {
            return GetLocaleStringWithLocale(currentLangId, str);
        }

        /// <summary>
        /// Turns "-" into "_" and lowercases the locale, then tries the full id, its first two
        /// letters, and finally "en"; for example "de-AT" tries "de_at", then "de", then "en". It
        /// returns the text if non-empty, the tag plus " (empty)" for an empty entry, the bare tag
        /// when missing, and "(error)" on an exception such as no "en" table.
        /// </summary>
        public string GetLocaleStringWithLocale(string locale, string stringTag)
        {
            // Texts are loaded lazily on the first lookup.
            if (strings.Count <= 0) {
                ReloadTexts();
            }

            Dictionary<string, string> dict = null;
            string detectedString = string.Empty;
            bool found = false;
            try
            {
                if (locale.Contains("-")) {
                    locale = locale.Replace('-', '_');
                }
                //Cogemos el diccionario si existe o despues el del dos letras o por ultimo en ingles
                if (!strings.TryGetValue(locale.ToLower(), out dict))
                {
                    if (locale.Length <= 2 || !strings.TryGetValue(locale.ToLower().Substring(0, 2), out dict))
                    {
                        dict = strings["en"];
                    }
                }                    

                found = dict.TryGetValue(stringTag, out detectedString);
            }
            catch (System.Exception e)
            {
                Debug.LogError("GetLocaleStringWithLocale >>>>>> " + e.ToString() + " str = " + stringTag);
                return "(error)";
            }

            if (found && !string.IsNullOrEmpty(detectedString)) { return detectedString; }

            if (found) { return stringTag + " (empty)"; }

            return stringTag;
         }
}
