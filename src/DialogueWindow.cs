using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The general dialog (prefab "Dialog Window"): text, title, an optional price and the button group
/// of its DialogueMode (OK and Apply call Yes(), Cancel calls No(); REWARD: No = video, Yes = offer
/// wall).
/// </summary>
public class DialogueWindow : BaseDialogueWindow
{
    [SerializeField] private GameObject _okButtons;
    [SerializeField] private GameObject _yesNoButtons;
    [SerializeField] private GameObject _applyCancelButtons;
    [SerializeField] private GameObject _rewardButtons;
    [SerializeField] private GameObject _costPanel;
    [SerializeField] private Text _costText;
    [SerializeField] private GameObject _moneyIcon;
    [SerializeField] private GameObject _goldIcon;

    public override void SetMode(DialogueMode mode, string baseText, string titleText = "", ValueType costType = ValueType.MONEY, int cost = 0, bool needClose = true)
    {
        base.SetMode(mode, baseText, titleText, costType, cost, needClose);
        SetActive(_okButtons, mode == DialogueMode.OK);
        SetActive(_yesNoButtons, mode == DialogueMode.YES_NO);
        SetActive(_applyCancelButtons, mode == DialogueMode.APPLY_CANCEL);
        SetActive(_rewardButtons, mode == DialogueMode.REWARD);
        SetActive(_costPanel, cost > 0);
        SetActive(_moneyIcon, costType != ValueType.GOLD);
        SetActive(_goldIcon, costType == ValueType.GOLD);
        if (_costText)
        {
            _costText.text = cost.ToString();
        }
    }

    private static void SetActive(GameObject target, bool value)
    {
        if (target)
        {
            target.SetActive(value);
        }
    }
}
