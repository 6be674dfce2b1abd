/*
 * Localizes a UI Text from XML string resources. The first use builds a shared static table from
 * the default strings file, then overwrites each key with the value from the system language's
 * file when that file has it. Each component looks up its Key, or its current text when Key is
 * empty, and replaces the text only when a value is found.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

public class LanguagesText : MonoBehaviour {

    public Text Text;

    /// <summary>
    /// {0} is empty for the default file, or a dash plus a language code, so Japanese reads
    /// values-ja.
    /// </summary>
    public static string LanguagesPath = "Languages/values{0}/strings";

    /// <summary>
    /// Built once and shared by all instances; it stays null until initialize runs.
    /// </summary>
    public static Dictionary<string,string> languages;

    private static Dictionary<SystemLanguage, string> COUTRY_CODES;

    public string Key;

    void Start () {
        if(Text == null)
        {
            Text = this.GetComponent<Text>();
        }
        initialize();
        string key = this.Key;
        if(string.IsNullOrEmpty(key))
        {
            // Falling back to the displayed text lets a label's own text act as its key.
            key = Text.text;
        }
        string textText = Get(key);
        if(textText != null) {
            Text.text = textText;
        }
    }
    /// <summary>
    /// Only keys present in the default file survive; a key found only in the language file is
    /// dropped. A language with no code loads the default file a second time, which leaves every
    /// value unchanged. The static table is assigned only after merging is complete.
    /// </summary>
    private static void initialize()
    {
        if(languages == null)
        {
            Dictionary<string, string> languages = LoadLanguageXML();
            Dictionary<string, string> countryLanguages = LoadLanguageXML(Application.systemLanguage);
            List<string> keys = new List<string>(languages.Keys);
            foreach (string key in keys)
            {
                if (countryLanguages.ContainsKey(key))
                {
                    languages[key] = countryLanguages[key];
                }
            }
            LanguagesText.languages = languages;
        }
    }

    /// <summary>
    /// Assumes the table is already built, which Start ensures by calling initialize first.
    /// </summary>
    private string Get(string key)
    {
        string result = null;
        if (LanguagesText.languages.ContainsKey(key))
        {
            result = LanguagesText.languages[key];
        }
        return result;
    }

    public static string GetLanguages(string key)
    {
        string result = null;
        if (LanguagesText.languages == null)
        {
            initialize();
        }
        if (LanguagesText.languages.ContainsKey(key))
        {
            result = LanguagesText.languages[key];
        }
        return result;
    }
    private static Dictionary<string, string> LoadLanguageXML()
    {
        return LoadXML(getLanguagesXMLPath());
    }

    /// <summary>
    /// Languages other than English, Japanese and Korean have no code and load the default path.
    /// </summary>
    private static Dictionary<string, string> LoadLanguageXML(SystemLanguage systemLanguage)
    {
        string countryCode = ToCountryCode(systemLanguage);
        string s;
        if (countryCode != null)
        {
            s = string.Format("-{0}", countryCode);
        }
        else
        {
            s = string.Empty;
        }
        return LoadXML(getLanguagesXMLPath(s));
    }
    private static string getLanguagesXMLPath(string code)
    {
        return string.Format(LanguagesPath, code);
    }

    private static string getLanguagesXMLPath()
    {
        return string.Format(LanguagesPath, string.Empty);
    }

    /// <summary>
    /// Reads every element named string that carries a name attribute, and a later duplicate name
    /// replaces an earlier one. A missing resource gives an empty dictionary instead of an error.
    /// XmlResolver is set to null so the reader resolves no external references.
    /// </summary>
    private static Dictionary<string, string> LoadXML(string path)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        TextAsset textAsset = Resources.Load(path) as TextAsset;
        if (textAsset != null)
        {
            string text = textAsset.text;
            XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(text));
            xmlTextReader.XmlResolver = null;
            while (xmlTextReader.Read())
            {
                string attribute = xmlTextReader.GetAttribute("name");
                if ("string".Equals(xmlTextReader.Name) && attribute != null)
                {
                    result[attribute] = xmlTextReader.ReadString();
                }
            }
        }
        return result;
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Built lazily on first use and reused afterwards.
    /// </summary>
    private static Dictionary<SystemLanguage, string> GetCoutryCodes()
    {
        if (COUTRY_CODES == null)
        {
            COUTRY_CODES = new Dictionary<SystemLanguage, string>();
            COUTRY_CODES.Add(SystemLanguage.English, "en");
            COUTRY_CODES.Add(SystemLanguage.Japanese, "ja");
            COUTRY_CODES.Add(SystemLanguage.Korean, "ko");
        }
        return COUTRY_CODES;
    }

    public static string ToCountryCode(SystemLanguage language)
    {
        string result;
        if (GetCoutryCodes().TryGetValue(language, out result))
        {
            return result;
        }
        return null;
    }
}
