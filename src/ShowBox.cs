using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a reward box (prefab "Show Box"): setting Box draws the ten items, shows them and the
/// winner, grants the winner to its car, saves and cancels the box's reminder. The window's button
/// calls Close().
/// </summary>
public class ShowBox : MonoBehaviour
{
    [SerializeField] private Text[] _itemTexts;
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
        for (var i = 0; i < items.Length && i < _itemTexts.Length; i++)
        {
            _itemTexts[i].text = ItemName(items[i]);
        }
        var item = items[winner];
        if (!item.AlreadyExist)
        {
            var car = Scores.Instance.GetCurrentCarScore(item.CarName);
            var list = item.SkinType == "Skins" ? car.Skins : item.SkinType == "Details" ? car.Details : car.Wheels;
            list.Add(item.Name);
            Scores.Instance.SetCurrentCarScore(car);
        }
        // The box's next state (a taken box's next time) goes in the same save as the prize.
        _box.CheckState();
        Scores.Instance.SaveScore();
        _itemText.text = ItemName(item);
        _itemImage.sprite = Resources.Load<Sprite>(item.SkinType + "/" + item.Name);
        switch (_box.BoxName.ToLower())
        {
            case "simple":
                NotificationsController.CloseNotification(NotificationType.SIMPLE_BOX_AVAILABLE);
                break;
            case "gold":
                NotificationsController.CloseNotification(NotificationType.GOLD_BOX_AVAILABLE);
                break;
        }
    }

    private static string ItemName(SkinStruct item)
    {
        return LanguageManager.GetWordOfCurrentLanguage(item.CarName, true, item.CarName) + ": "
            + LanguageManager.GetWordOfCurrentLanguage(item.Name, true, item.Name)
            + " (" + LanguageManager.GetWordOfCurrentLanguage(item.SkinType + " Text") + ")";
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
