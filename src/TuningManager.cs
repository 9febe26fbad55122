using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the garage tuning tabs (SkinManager, DetailManager, WheelManager). When enabled it
/// builds one card per item of Skins under SkinsCardsPanel, named after the item: "Skin Image"
/// shows Resources folder + name, "Cost Text" the price of an item not owned, "Selected Image"
/// marks the active ones; a click calls ChangeSkin.
/// </summary>
public abstract class TuningManager : MonoBehaviour
{
    [SerializeField] protected Transform SkinsCardsPanel;
    [SerializeField] private GameObject _cardPrefab;

    protected string folder;
    protected List<SkinStruct> Skins;
    protected List<string> AvaivableSkins;
    /// <summary>
    /// The active item (DetailManager: the active details joined with ';').
    /// </summary>
    protected string ActiveSkin;
    protected readonly Dictionary<string, Button> SkinButtons = new Dictionary<string, Button>();

    /// <summary>
    /// The scene's GarageManager, which shows the items on the car.
    /// </summary>
    protected GarageManager GarageManager
    {
        get { return global::GarageManager.Instance; }
    }

    protected virtual void OnEnable()
    {
        foreach (Transform old in SkinsCardsPanel)
        {
            Destroy(old.gameObject);
        }
        SkinButtons.Clear();
        var active = (ActiveSkin == null ? string.Empty : ActiveSkin).Split(';');
        foreach (var skin in Skins == null ? new List<SkinStruct>() : Skins)
        {
            if (string.IsNullOrEmpty(skin.Name) || SkinButtons.ContainsKey(skin.Name))
            {
                continue;
            }
            var card = Instantiate(_cardPrefab, SkinsCardsPanel).transform;
            card.name = skin.Name;
            SetChild(card, "Skin Image", image => image.GetComponent<Image>().sprite = Resources.Load<Sprite>(folder + skin.Name));
            SetChild(card, "Cost Text", cost =>
            {
                cost.GetComponent<Text>().text = skin.Cost.ToString();
                cost.gameObject.SetActive(!AvaivableSkins.Contains(skin.Name));
            });
            SetChild(card, "Selected Image", selected => selected.gameObject.SetActive(active.Contains(skin.Name)));
            var item = skin;
            var button = card.GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                ChangeSkin(item);
                SetValues(card, item);
            });
            SkinButtons[skin.Name] = button;
        }
    }

    private static void SetChild(Transform card, string path, System.Action<Transform> set)
    {
        var child = card.Find(path);
        if (child)
        {
            set(child);
        }
    }

    /// <summary>
    /// Marks the clicked card as the selected one (one active item, as a wheel; DetailManager, with
    /// several active details, marks them itself and overrides this).
    /// </summary>
    protected virtual void SetValues(Transform card, SkinStruct skin)
    {
        foreach (var button in SkinButtons.Values)
        {
            SetChild(button.transform, "Selected Image", selected => selected.gameObject.SetActive(button.transform == card));
        }
    }

    public abstract void ChangeSkin(SkinStruct skin);

    public abstract void ChangeSkin(int direction);
}
