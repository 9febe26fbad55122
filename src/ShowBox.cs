using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a reward box (prefab "Show Box"): setting Box draws the items, grants the winner to its car
/// and shows it. The window's button calls Close().
/// </summary>
public class ShowBox : MonoBehaviour
{
    [SerializeField] private Text _itemText;
    [SerializeField] private Image _itemImage;

    private Box _box;

    public Box Box
    {
        get { return _box; }
        set
        {
            _box = value;
            Open();
        }
    }

    private void Open()
    {
        SkinStruct[] items;
        var winner = _box.OpenBox(out items);
        if (items == null || winner < 0 || winner >= items.Length)
        {
            return;
        }
        var item = items[winner];
        if (!item.AlreadyExist)
        {
            var car = Scores.Instance.GetCurrentCarScore(item.CarName);
            var list = item.SkinType == "Skins" ? car.Skins : item.SkinType == "Details" ? car.Details : car.Wheels;
            list.Add(item.Name);
            Scores.Instance.SetCurrentCarScore(car);
        }
        if (_itemText)
        {
            _itemText.text = LanguageManager.GetWordOfCurrentLanguage(item.CarName) + ": " + LanguageManager.GetWordOfCurrentLanguage(item.Name, true, item.Name);
        }
        if (_itemImage)
        {
            _itemImage.sprite = Resources.Load<Sprite>(item.SkinType + "/" + item.Name);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
