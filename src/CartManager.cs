using Libraries.AchievementsSystem.Scripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script for cart window.
/// Setup all elements and buy them.
/// </summary>
public class CartManager : MonoBehaviour
{
    /// <summary>
    /// Prefab for cost elements in card.
    /// </summary>
    [SerializeField]
    private GameObject _elementPrefab;

    /// <summary>
    /// Panel in which skins, details and wheels will be loaded.
    /// </summary>
    [SerializeField]
    private Transform _buyItemTransform;

    /// <summary>
    /// Cost text in gold field.
    /// </summary>
    [SerializeField]
    private Text _goldCostText;

    /// <summary>
    /// Cost text in silver field.
    /// </summary>
    [SerializeField]
    private Text _silverCostText;

    /// <summary>
    /// Clear all elements in card if another was contains before and place current ones.
    /// </summary>
    private void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Main button click action.
    /// Show dialog for buy confirmations.
    /// </summary>
    public void BuyAll()
    {
        // The purchase is refused when either currency falls short, so silver and gold must both
        // cover their own sums; no mixing between them.
        if (Scores.Instance.Money < CartButtonManager.GetSum(ValueType.MONEY) || 
            Scores.Instance.Gold < CartButtonManager.GetSum(ValueType.GOLD))
        {
            DialogueWindow dialogueWindow = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dialogueWindow.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("Not Enough Money", true, string.Empty), string.Empty,
                ValueType.MONEY, 0, true);
        }
        else
        {
            DialogueWindow dialogueWindow = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dialogueWindow.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("You Really Want Buy This", true, string.Empty),
                string.Empty, ValueType.MONEY, 0, true);
            dialogueWindow.YesAction += () =>
            {
                // Sums are read again inside the callback, so the cart as it stands at
                // confirmation time is charged, not as it was when the dialog opened.
                Scores.SetvalueByType(ValueType.MONEY, -CartButtonManager.GetSum(ValueType.MONEY));
                Scores.SetvalueByType(ValueType.GOLD, -CartButtonManager.GetSum(ValueType.GOLD));
                TutorialManager.StaticNextState();
                // The score is read once, changed for every element and written back once after
                // the loop; writing inside the loop is not needed.
                SelfScore currentScore = Scores.Instance.GetCurrentCarScore(string.Empty);
                foreach (BuyElement element in CartButtonManager.Elements)
                {
                    switch (element.BuyType)
                    {
                        case BuyType.SKIN:
                            AchievementUnlocker.Instance.UnlockAchievement(AchievementType.BEAUTY_LOVER);
                            currentScore.Skins.Add(element.Name);
                            // A later skin in the cart overrides an earlier one as the active
                            // skin; the same holds for wheels below.
                            currentScore.ActiveSkin = element.Name;
                            break;
                        case BuyType.DETAIL:
                            currentScore.Details.Add(element.Name);
                            currentScore.ActiveDetails.Add(element.Name);
                            break;
                        case BuyType.WHEELS:
                            currentScore.Wheels.Add(element.Name);
                            currentScore.ActiveWheel = element.Name;
                            break;
                    }
                }

                Scores.Instance.SetCurrentCarScore(currentScore);
                // Clearing after payment keeps the same cart from being charged twice if the
                // window stays open.
                ResetAll();
            };
        }
    }

    /// <summary>
    /// Clear all buy elements.
    /// </summary>
    public void ResetAll()
    {
        CartButtonManager.ClearAll();
        Refresh();
    }
    
    /// <summary>
    /// Clear all cost elements and setup prefabs for all in card.
    /// </summary>
    private void Refresh()
    {
        // Old rows are destroyed before new ones are built; Destroy takes effect at frame end, so
        // the loop over children is not disturbed.
        foreach (Transform transform in _buyItemTransform)
        {
            Destroy(transform.gameObject);
        }
        foreach (BuyElement element in CartButtonManager.Elements)
        {
            Transform tr = Instantiate(_elementPrefab, _buyItemTransform).transform;
            string group = string.Empty;
            switch (element.BuyType)
            {
                case BuyType.SKIN:
                    group = LanguageManager.GetWordOfCurrentLanguage("Skins Text", true, string.Empty);
                    break;
                case BuyType.DETAIL:
                    group = LanguageManager.GetWordOfCurrentLanguage("Details Text", true, string.Empty);
                    break;
                case BuyType.WHEELS:
                    group = LanguageManager.GetWordOfCurrentLanguage("Wheels Text", true, string.Empty);
                    break;
            }

            group = " (" + group + ")";

            tr.Find("Item/Item Name Text").GetComponent<Text>().text = 
                LanguageManager.GetWordOfCurrentLanguage(element.Name, true, string.Empty) + group;
            // Any cost type other than MONEY is shown in the gold slot.
            GameObject cost = tr.Find("Item/Cost Panel/" + (element.CostType == ValueType.MONEY ? "Silver" : "Gold")).gameObject;
            cost.SetActive(true);
            cost.GetComponentInChildren<Text>().text = element.Cost.ToString();
            tr.Find("Remove Button").GetComponent<Button>().onClick.AddListener(delegate
            {
                // Removal is by buy type and name, and the garage preview for that type is reset so
                // the car no longer shows an unpaid item.
                CartButtonManager.RemoveElement(element.BuyType, element.Name, true);
                switch (element.BuyType)
                {
                    case BuyType.SKIN:
                        GarageManager.Instance.ApplySkin(string.Empty);
                        break;
                    case BuyType.DETAIL:
                        GarageManager.Instance.ApplyDetail(element.Name, false);
                        break;
                    case BuyType.WHEELS:
                        GarageManager.Instance.ApplyWheel(string.Empty);
                        break;
                }

                // Rebuilding after removal also recomputes both totals below.
                Refresh();
            });
        }

        _goldCostText.text = CartButtonManager.GetSum(ValueType.GOLD).ToString();
        _silverCostText.text = CartButtonManager.GetSum(ValueType.MONEY).ToString();
    }
}
