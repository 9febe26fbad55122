/*
 * Fills a level card from its LevelName: a localized title, a sprite loaded from Resources under
 * "Images/", and a localized description inside the targets panel. Start calls the virtual Init
 * once, so a subclass that overrides Init decides whether this base setup still runs.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class BaseCardManager : MonoBehaviour
{
    protected GameObject TargetsGameObject;

    protected Text NeedToUnlockText;

    public string LevelName;

    [SerializeField]
    public Text LevelNameText;

    public GameMode GameMode;

    [HideInInspector]
    public bool Opened = true;

    private void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        LevelNameText.text = LanguageManager.GetWordOfCurrentLanguage(LevelName);
        // The child paths under "Sub Image" must exist in the card prefab, because Find returns
        // null for a missing child and the next access then throws. For LevelName "Desert" the
        // description key is "Desert Description".
        transform.Find("Sub Image/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/" + LevelName);
        TargetsGameObject = transform.Find("Sub Image/Targets Panel").gameObject;
        TargetsGameObject.transform.Find("Text/Target Text").GetComponent<Text>().text = LanguageManager.GetWordOfCurrentLanguage(LevelName + " Description");
    }
}
