/*
 * Previews and buys stage upgrades for the current car's speed, nitro time and strength. Start
 * loads the Upgrades tables and draws the stored stats as bars. Each Add method reloads the stored
 * score through ResetCarScore, takes the next stage from the matching table and passes it to
 * SetValues, which scales the stats for display and records the cost. ApplyValues asks for
 * confirmation, charges the cost, writes the upgraded stats and stage back through Scores, and
 * re-runs the last Add method so the following stage is previewed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : MonoBehaviour
{
    [SerializeField]
    private GarageManager _garageManager;

    [Header("Параметры машины")] [SerializeField]
    private Text _nitroValueText;

    [SerializeField]
    private Image _nitroValueImage;

    [SerializeField]
    private Image _lastNitroValueImage;

    [SerializeField]
    private Text _speedValueText;

    [SerializeField]
    private Image _speedValueImage;

    [SerializeField]
    private Image _lastSpeedValueImage;

    [SerializeField]
    private Text _massValueText;

    [SerializeField]
    private Image _massValueImage;

    [SerializeField]
    private Image _lastMassValueImage;

    [SerializeField]
    private Text _currentCarNameText;


    /// <summary>
    /// Score before the previewed stage. SettingsValues draws it as the second bar and compares
    /// against it to choose the text colour.
    /// </summary>
    private SelfScore _lastCarScore;
    private SelfScore _currentCarScore;


    [SerializeField]
    private Animator _bottomPanelAnimator;

    [SerializeField]
    private Text _bottomPanelText;

    [SerializeField]
    private Text _upgradeStageText;

    [SerializeField]
    private Text _upgradeCostText;

    [SerializeField]
    private GameObject _goldCoin;

    [SerializeField]
    private GameObject _silverCoin;


    /// <summary>
    /// Currency and amount of the previewed stage, set by SetValues and read by ApplyValues.
    /// </summary>
    private ValueType _costType;

    private Upgrades _upgrades;

    private int _cost;

    /// <summary>
    /// Which Add method ran last, so ApplyValues can preview the next stage of the same stat after
    /// a purchase.
    /// </summary>
    private UpgradeType _lastType;

    private void Start ()
    {
        _upgrades = Upgrades.Load ();

        ResetCarScore ();

        _currentCarNameText.text =
            LanguageManager.GetWordOfCurrentLanguage (_currentCarScore.TargetName, true, string.Empty);

        // At start both scores come from the same stored values, so the bars match and the value
        // texts are hidden because the difference is under 0.01.
        SettingsValues (_nitroValueImage, _lastNitroValueImage, _nitroValueText, _currentCarScore.NitroTime,
            _lastCarScore.NitroTime, Scores.MaxNitroTime);

        SettingsValues (_speedValueImage, _lastSpeedValueImage, _speedValueText, _currentCarScore.Speed,
            _lastCarScore.Speed, Scores.MaxSpeed);

        SettingsValues (_massValueImage, _lastMassValueImage, _massValueText, _currentCarScore.Strength,
            _lastCarScore.Strength, Scores.MaxStrength);
    }

    /// <summary>
    /// Multiplies each listed stat by one plus its upgrade value; for example, speed 100 with 0.1
    /// gives 110. Speed and strength are truncated to int, while nitro time stays fractional. The
    /// coin icons follow the stage's currency, and the bottom panel is shown through its "show"
    /// trigger.
    /// </summary>
    private void SetValues (UpgradeStruct stage)
    {
        _goldCoin.SetActive (stage.CostType == ValueType.GOLD);
        _silverCoin.SetActive (stage.CostType == ValueType.MONEY);


        _bottomPanelAnimator.SetTrigger ("show");

        foreach (var it in stage.Upgrade)
        {
            switch (it.UpgradeType)
            {
                case UpgradeType.NITRO:
                    _currentCarScore.NitroTime = _currentCarScore.NitroTime * (1 + it.UpgradeValue);
                    break;

                case UpgradeType.STRENGTH:
                    _currentCarScore.Strength = (int) (_currentCarScore.Strength * (1 + it.UpgradeValue));
                    break;

                case UpgradeType.SPEED:
                    _currentCarScore.Speed = (int) (_currentCarScore.Speed * (1 + it.UpgradeValue));
                    break;
            }
        }

        _costType = stage.CostType;
        _cost = stage.Cost;

        SettingsValues (_nitroValueImage, _lastNitroValueImage, _nitroValueText, _currentCarScore.NitroTime,
            _lastCarScore.NitroTime, Scores.MaxNitroTime);

        SettingsValues (_speedValueImage, _lastSpeedValueImage, _speedValueText, _currentCarScore.Speed,
            _lastCarScore.Speed, Scores.MaxSpeed);

        SettingsValues (_massValueImage, _lastMassValueImage, _massValueText, _currentCarScore.Strength,
            _lastCarScore.Strength, Scores.MaxStrength);
        _upgradeCostText.text = _cost.ToString ();
        _currentCarScore = _lastCarScore;
    }

    /// <summary>
    /// Moves the bars to value/maxValue and lastValue/maxValue and colours the text green for a
    /// gain or red for a loss, hiding it when the change is under 0.01. valueText may be null; the
    /// bars are still updated.
    /// </summary>
    public static void SettingsValues (Image valueImage, Image lastValueImage, Text valueText, float value,
        float lastValue, float maxValue)
    {
        // Both bars are animated by coroutines on GameControllers.Instance, since this static
        // method has no MonoBehaviour of its own to start them. Fractions are clamped to 0.02..1,
        // so a bar never empties fully; for example, 150 of a maximum of 300 gives 0.5.
        GameControllers.Instance.StartCoroutine (MoveFillPosition (lastValueImage,
            Mathf.Clamp (lastValue / maxValue, .02f, 1)));
        GameControllers.Instance.StartCoroutine (MoveFillPosition (valueImage, Mathf.Clamp (value / maxValue, .02f, 1)));
        valueImage.color = Color.white;

        if (!valueText)
            return;

        if (Math.Abs (value - lastValue) < 0.01f)
            valueText.gameObject.SetActive (false);
        else if (value > lastValue)
        {
            valueText.gameObject.SetActive (true);
            valueText.color = Color.green;
        }
        else if (value < lastValue)
        {
            valueText.gameObject.SetActive (true);
            valueText.color = Color.red;
        }
    }

    /// <summary>
    /// Slides the bar's RectTransform sideways instead of changing a fill amount. x becomes
    /// (newValue - 1) * 326, so a full bar sits at 0, half at -163 and the 0.02 minimum at about
    /// -319.5, with y kept. The move takes 0.3 seconds of scaled time and stops early if the object
    /// is destroyed.
    /// </summary>
    private static IEnumerator MoveFillPosition (Component image, float newValue)
    {
        var time = 0f;

        var pos = image.GetComponent<RectTransform> ();

        var startPosition = pos.anchoredPosition;

        var endPosition = new Vector2 ((newValue - 1) * 326, startPosition.y);

        while (time < 0.3f)
        {
            if (!pos)
                break;

            time += Time.deltaTime;

            pos.anchoredPosition = Vector2.Lerp (startPosition, endPosition, time / 0.3f);

            yield return new WaitForSeconds (Time.deltaTime);
        }
    }

    /// <summary>
    /// Reloads the stored score, so any earlier preview is discarded. When the stage already equals
    /// the table size, nothing is left to buy and the bottom panel is hidden.
    /// </summary>
    public void AddSpeed ()
    {
        ResetCarScore ();
        if (_currentCarScore.SpeedUpgradeStage >= _upgrades.SpeedUpgrades.Count)
        {
            _bottomPanelAnimator.Play ("Hide");
            return;
        }

        _lastType = UpgradeType.SPEED;

        _lastCarScore = _currentCarScore;
        _currentCarScore.SpeedUpgradeStage++;

        // For a stored stage of 0, the stage is now 1, so the panel reads "Upgrade To Stage 2" and
        // the label reads "Stage 1".
        _bottomPanelText.text = LanguageManager.GetWordOfCurrentLanguage ("Speed", true, string.Empty) + ": " +
                                LanguageManager.GetWordOfCurrentLanguage ("Upgrade To Stage", true, string.Empty) +
                                " " + (_currentCarScore.SpeedUpgradeStage + 1);

        _upgradeStageText.text = LanguageManager.GetWordOfCurrentLanguage ("Speed", true, string.Empty) + ": " +
                                 LanguageManager.GetWordOfCurrentLanguage ("Stage", true, string.Empty) + " " +
                                 _currentCarScore.SpeedUpgradeStage;

        // Among the Add methods, only the speed preview advances the tutorial; ApplyValues
        // advances it again on purchase.
        TutorialManager.StaticNextState ();

        // The table is indexed with the stage before the increment above (_lastCarScore is the
        // same object, so it holds the incremented stage too).
        var bufStage = _upgrades.SpeedUpgrades[_lastCarScore.SpeedUpgradeStage - 1];
        SetValues (bufStage);
    }

    /// <summary>
    /// Same flow as AddSpeed, applied to nitro time, without advancing the tutorial.
    /// </summary>
    public void AddNitro ()
    {
        ResetCarScore ();
        if (_currentCarScore.NitroTimeUpgradeStage >= _upgrades.NitroUpgrades.Count)
        {
            _bottomPanelAnimator.Play ("Hide");
            return;
        }

        _lastType = UpgradeType.NITRO;

        _lastCarScore = _currentCarScore;
        _currentCarScore.NitroTimeUpgradeStage++;

        _bottomPanelText.text = LanguageManager.GetWordOfCurrentLanguage ("Nitro", true, string.Empty) + ": " +
                                LanguageManager.GetWordOfCurrentLanguage ("Upgrade To Stage", true, string.Empty) +
                                " " + (_currentCarScore.NitroTimeUpgradeStage + 1);

        _upgradeStageText.text = LanguageManager.GetWordOfCurrentLanguage ("Nitro", true, string.Empty) + ": " +
                                 LanguageManager.GetWordOfCurrentLanguage ("Stage", true, string.Empty) + " " +
                                 _currentCarScore.NitroTimeUpgradeStage;

        // Indexed the same way as the speed table in AddSpeed.
        var bufStage = _upgrades.NitroUpgrades[_lastCarScore.NitroTimeUpgradeStage - 1];
        SetValues (bufStage);
    }

    /// <summary>
    /// Same flow as AddSpeed, applied to strength, without advancing the tutorial.
    /// </summary>
    public void AddMass ()
    {
        ResetCarScore ();
        if (_currentCarScore.StrengthUpgradeStage >= _upgrades.StrengthUpgrades.Count)
        {
            _bottomPanelAnimator.Play ("Hide");
            return;
        }

        _lastType = UpgradeType.STRENGTH;
        _lastCarScore = _currentCarScore;
        _currentCarScore.StrengthUpgradeStage++;

        _bottomPanelText.text = LanguageManager.GetWordOfCurrentLanguage ("Strength", true, string.Empty) + ": " +
                                LanguageManager.GetWordOfCurrentLanguage ("Upgrade To Stage", true, string.Empty) +
                                " " + (_currentCarScore.StrengthUpgradeStage + 1);
        _upgradeStageText.text = LanguageManager.GetWordOfCurrentLanguage ("Strength", true, string.Empty) + ": " +
                                 LanguageManager.GetWordOfCurrentLanguage ("Stage", true, string.Empty) + " " +
                                 _currentCarScore.StrengthUpgradeStage;

        var bufStage = _upgrades.StrengthUpgrades[_lastCarScore.StrengthUpgradeStage - 1];
        SetValues (bufStage);
    }

    /// <summary>
    /// Builds a new SelfScore from the current car's stored score, copying the name, stats and
    /// stage numbers, so previews edit this new object rather than the stored one; both fields
    /// start from it.
    /// </summary>
    private void ResetCarScore ()
    {
        var crs = Scores.Instance.GetCurrentCarScore (Scores.Instance.CurrentCar);


        _currentCarScore = new SelfScore
        {
            TargetName = crs.TargetName,
            Speed = crs.Speed,
            SpeedUpgradeStage = crs.SpeedUpgradeStage,
            NitroTime = crs.NitroTime,
            NitroTimeUpgradeStage = crs.NitroTimeUpgradeStage,
            Strength = crs.Strength,
            StrengthUpgradeStage = crs.StrengthUpgradeStage
        };

        _lastCarScore = _currentCarScore;
    }

    /// <summary>
    /// The balance is checked once before asking and again inside the Yes handler, because it can
    /// change while the dialog is open. Either shortfall opens an OK dialog showing the currency
    /// and cost.
    /// </summary>
    public void ApplyValues ()
    {
        if (_cost > Scores.GetvalueByType (_costType))
        {
            var dialog =
                Instantiate (Resources.Load<GameObject> ("Dialog Window"), transform).GetComponent<DialogueWindow> ();
            dialog.SetMode (DialogueMode.OK,
                LanguageManager.GetWordOfCurrentLanguage ("Not Enough Money", true,
                    string.Empty), string.Empty, _costType, _cost, true);
            return;
        }

        var dialog2 =
            Instantiate (Resources.Load<GameObject> ("Dialog Window"), transform).GetComponent<DialogueWindow> ();
        dialog2.SetMode (DialogueMode.YES_NO,
            LanguageManager.GetWordOfCurrentLanguage ("You Really Want Buy This", true,
                string.Empty), string.Empty, ValueType.MONEY, 0, true);
        dialog2.YesAction += delegate
        {
            if (_cost > Scores.GetvalueByType (_costType))
            {
                var dialog3 =
                    Instantiate (Resources.Load<GameObject> ("Dialog Window"), transform)
                        .GetComponent<DialogueWindow> ();
                dialog3.SetMode (DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage
                    ("Not Enough Money", true, string.Empty), string.Empty, _costType,
                    _cost, true);
                return;
            }

            // Upgrading the car with this target name unlocks the MECHANIC achievement.
            if (_currentCarScore.TargetName == "Vaz 2106")
                AchievementUnlocker.Instance.UnlockAchievement (AchievementType.MECHANIC);

            TutorialManager.StaticNextState ();
            // The cost is passed negated to SetvalueByType for the stage's currency.
            Scores.SetvalueByType (_costType, -_cost);

            // Copies the previewed stats and stage numbers onto the stored car score and saves it
            // back; the stored score's name and any other fields are left as they were.
            var current = Scores.Instance.GetCurrentCarScore (Scores.Instance.CurrentCar);

            current.NitroTime = _currentCarScore.NitroTime;
            current.NitroTimeUpgradeStage = _currentCarScore.NitroTimeUpgradeStage;

            current.Speed = _currentCarScore.Speed;
            current.SpeedUpgradeStage = _currentCarScore.SpeedUpgradeStage;

            current.Strength = _currentCarScore.Strength;
            current.StrengthUpgradeStage = _currentCarScore.StrengthUpgradeStage;

            Scores.Instance.SetCurrentCarScore (current);

            // Re-runs the matching Add method, which reloads the just-saved score and previews the
            // next stage, or hides the panel when none is left. Any other _lastType throws
            // ArgumentOutOfRangeException.
            switch (_lastType)
            {
                case UpgradeType.NITRO:
                    AddNitro ();
                    break;
                case UpgradeType.STRENGTH:
                    AddMass ();
                    break;
                case UpgradeType.SPEED:
                    AddSpeed ();
                    break;
                default:
                    throw new ArgumentOutOfRangeException ();
            }
        };
    }
}
