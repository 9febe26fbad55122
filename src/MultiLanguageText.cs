/*
 * Fills a UI Text with the current language's word, then turns two marker words into rich-text
 * color tags.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiLanguageText : MonoBehaviour
{
    [SerializeField]
    private string _specifiedName;

    public string SpecifiedName
    {
        get {return _specifiedName;}
        set {_specifiedName = value;} }
    private void OnEnable()
    {
        SetText();
    }

    public void SetText()
    {
        // An empty SpecifiedName falls back to the object's name as the lookup key. The current
        // text is passed along with the key.
        string name = SpecifiedName == string.Empty? transform.name : SpecifiedName;
        // Each marker is replaced with the opening or closing color tag.
        GetComponent<Text>().text = LanguageManager.GetWordOfCurrentLanguage(name, true, GetComponent<Text>().text).Replace("MYKICK", "<color=#").Replace("VERYBIG", "</color>");
    }
}
