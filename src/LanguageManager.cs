using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Localisation: the words of every language come from Resources/Languages.xml, one &lt;Word
/// Key="..." English="..." Russian="..."/&gt; element per key. A plain class, so Settings can set
/// the language while it is being deserialised, before any scene object exists.
/// </summary>
public class LanguageManager
{
    private static LanguageManager _instance;
    private Dictionary<string, XElement> _words;
    private string _currentLanguage = "English";

    public static LanguageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// "English" or "Russian" (the names of the attributes in the language file).
    /// </summary>
    public string CurrentLanguage
    {
        get { return _currentLanguage; }
        set { _currentLanguage = value; }
    }

    /// <summary>
    /// The word for key in the current language; fallback when the key or its translation is
    /// missing. The bool is always passed as true by callers and is not used.
    /// </summary>
    public static string GetWordOfCurrentLanguage(string key, bool b = true, string fallback = "")
    {
        XElement word;
        if (key == null || !Instance.Words.TryGetValue(key, out word))
        {
            return fallback;
        }
        XAttribute translation = word.Attribute(Instance.CurrentLanguage);
        if (translation == null)
        {
            return fallback;
        }
        return translation.Value;
    }

    /// <summary>
    /// Loaded on first use, so the file is read only once the Resources are reachable.
    /// </summary>
    private Dictionary<string, XElement> Words
    {
        get
        {
            if (_words != null)
            {
                return _words;
            }
            _words = new Dictionary<string, XElement>();
            var asset = Resources.Load<TextAsset>("Languages");
            if (asset == null)
            {
                Debug.LogError("Resources/Languages not found");
                return _words;
            }
            foreach (var word in XDocument.Parse(asset.text).Root.Elements("Word"))
            {
                _words[(string)word.Attribute("Key")] = word;
            }
            return _words;
        }
    }
}
