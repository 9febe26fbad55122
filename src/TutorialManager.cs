/*
 * Runs a step-by-step in-game tutorial. Each SwitchStage call moves _stage one value forward,
 * mutes the car and nearly stops time, then chooses localized text and the UI objects to
 * highlight, and types the text into whichever AutoType is active. SetLastGameObject lifts the
 * highlighted objects above the panel and hooks a listener on them, so pressing one starts the
 * next stage. SetLastGameObjectNull puts them back and unhooks them at the following switch. Close
 * restores time and hides the panel. _close blocks overlapping switches, and StaticNextState lets
 * other code advance the tutorial until it is marked passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private AutoType _baseText;
    [SerializeField] private AutoType _addictiveText;
    [SerializeField] private Image girlImage;
    [SerializeField] private Image tintImage;
    [SerializeField] private Button nextStageButton;
    [SerializeField] private GameObject tutorialPanel;
    [SerializeField] private TutorialStage _stage;
    /// <summary>
    /// Delegate hooked onto the current highlighted objects; it is built in SetLastGameObject and
    /// unhooked from buttons in SetLastGameObjectNull.
    /// </summary>
    private UnityAction _lastListener;
    /// <summary>
    /// Parallel to _lastParents: entry i of that list is the original parent of entry i here, and
    /// the restore step relies on that order.
    /// </summary>
    private List<GameObject> _lastGameObjects = new List<GameObject>();
    private List<Transform> _lastParents = new List<Transform>();
    /// <summary>
    /// True from the start of a switch until its text has had time to type out; SwitchStage exits
    /// at once while it is set.
    /// </summary>
    private bool _close;

    // Use this for initialization
    void Awake()
    {
        Debug.Log(GameControllers.Instance.GameState);
    }

    private IEnumerator Start()
    {
        Destroy(gameObject);
        yield return null;
    }

    public void NextStage()
    {
        StartCoroutine(SwitchStage());
    }

    /// <summary>
    /// waitTime is in real seconds, so the delay still holds while timeScale is at 0.01.
    /// </summary>
    public IEnumerator SwitchStage(float waitTime = 0)
    {
        if (_close)
        {
            yield break;
        }

        // Close runs before _close is set because Close returns early when _close is true, which
        // would leave the panel and time scale untouched.
        Close();
        SetLastGameObjectNull();
        _close = true;

        yield return new WaitForSecondsRealtime(waitTime);

        if (RespawnCar.Instance != null)
        {
            RespawnCar.Instance.MuteCar(true);
        }

        if (StatisticsVariable.Instance != null)
        {
            // A scale of 0.01 nearly freezes gameplay while the text is shown. It is only applied
            // when StatisticsVariable exists, and Close undoes it.
            Time.timeScale = 0.01f;
        }

        // The next stage is the enum value one above the current one, so which case runs follows
        // TutorialStage's numbering, starting from the serialized _stage.
        _stage += 1;
        List<GameObject> newGameObject = new List<GameObject>();
        string newText = string.Empty;
        // When true, the listener built in SetLastGameObject starts with Close, so pressing a
        // highlighted object also hides the panel.
        bool needClose = true;

        switch (_stage)
        {
            case TutorialStage.WELCOME:
                StartCoroutine(GameControllers.Instance.LoadSprite(girlImage, "Tutorial/girl_welcome"));
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_welcome_text");
                newGameObject.Add(nextStageButton.gameObject);
                needClose = false;
                break;
            case TutorialStage.CONTROL:
                girlImage.gameObject.SetActive(false);
                _baseText.gameObject.SetActive(false);
                _addictiveText.gameObject.SetActive(true);
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_control_text");
                newGameObject.Add(nextStageButton.gameObject);
                needClose = false;
                break;
            case TutorialStage.SPEED_UP_INFO:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_speed_up_text");
                newGameObject.Add(GameObject.Find("Accelerator"));
                break;
            case TutorialStage.PRESS_ARROWS_INFO:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_arrows_text");
                newGameObject.Add(GameObject.Find("Right Arrow"));
                newGameObject.Add(GameObject.Find("Left Arrow"));
                break;
            case TutorialStage.SPEED_DOWN_INFO:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_speed_down_text");
                newGameObject.Add(GameObject.Find("Brake"));
                break;
            case TutorialStage.PRESS_NITRO_BUTTON_INFO:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_nitro_text");
                newGameObject.Add(GameObject.Find("Nitro Full Big"));
                break;
            case TutorialStage.CHALLENGE:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_challenge_text");
                FindObjectOfType<ChallengeManager>().LoadTutorial(Challenge.CollideWithObject);
                newGameObject.Add(GameObject.Find("ChallengesTop").transform.gameObject);
                // A collision advances the tutorial; the next stage unsubscribes, so this hook
                // lasts exactly one stage.
                CarDamageManager.Instance.ActionOnCollision += OnCollisionAction;
                break;
            case TutorialStage.SWITCH_SLOW_MODE_INFO:
                CarDamageManager.Instance.ActionOnCollision -= OnCollisionAction;
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_slow_text");
                newGameObject.Add(GameObject.Find("Slow Button"));
                break;
            case TutorialStage.SWITCH_CAMERA_INFO:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_camera_text");
                newGameObject.Add(GameObject.Find("Change Camera Button"));
                break;
            case TutorialStage.HEALTH_INFO:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_health_text");
                newGameObject.Add(GameObject.Find("Health"));
                CarDamageManager.Instance.MaxHp = 300;
                newGameObject.Add(nextStageButton.gameObject);
                needClose = false;
                break;
            case TutorialStage.DESTROY_CAR:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_destroy_text");
                FindObjectOfType<ChallengeManager>().LoadTutorial(Challenge.DestroyOneCar);
                // No object is highlighted here, so SetLastGameObject hooks nothing and advancing
                // depends on outside calls such as StaticNextState.
                break;
            case TutorialStage.PRESS_BOOM_AUTO_BUTTON:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_destroy_car_text");
                newGameObject.Add(GameObject.Find("Destroy Button"));
                break;
            case TutorialStage.AWARD_GAMEPLAY:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_gameplay_complete_text");
                // LoadShop stays on the next button only until the SHOP stage removes it.
                nextStageButton.onClick.AddListener(LoadShop);
                break;
            case TutorialStage.SHOP:
                nextStageButton.onClick.RemoveListener(LoadShop);
                Scores.Instance.CurrentCar = string.Empty;
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_gameplay_complete_text");
                newGameObject.Add(GameObject.Find("Cost Image"));
                needClose = false;
                break;
            case TutorialStage.BUY_CAR:
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_shop_text");
                newGameObject.Add(nextStageButton.gameObject);
                needClose = false;
                break;
            case TutorialStage.COMPLETE_TUTORIAL_INFO:
                _addictiveText.gameObject.SetActive(false);
                _baseText.gameObject.SetActive(true);
                StartCoroutine(GameControllers.Instance.LoadSprite(girlImage, "Tutorial/girl_complete"));
                newText = LanguageManager.GetWordOfCurrentLanguage("tutorial_complete_text");
                Scores.Instance.TutorialPassed = true;
                    nextStageButton.onClick.AddListener(delegate
                    {
                        GameControllers.Instance.GameState = GameState.MAIN_MENU;
                    });
                break;
        }


        // Highlighting happens after the switch so the new objects' parents are recorded only
        // after the previous ones were restored.
        SetLastGameObject(newGameObject, needClose);

        // Only one of the two texts is active at a time; the active one gets the text, and _close
        // stays set for GetLength() real seconds.
        if (_baseText.gameObject.activeSelf)
        {
            _baseText.SetText(newText);
            yield return new WaitForSecondsRealtime(_baseText.GetLength());
        }
        else
        {
            _addictiveText.SetText(newText);
            yield return new WaitForSecondsRealtime(_addictiveText.GetLength());
        }
        _close = false;
    }

    /// <summary>
    /// Shows the panel and records newGameObject as the current highlight. An empty list stops
    /// here, with no listener and no reparenting.
    /// </summary>
    public void SetLastGameObject(List<GameObject> newGameObject, bool needClose)
    {
        tutorialPanel.SetActive(true);
        _lastGameObjects = newGameObject;

        if (_lastGameObjects.Count == 0)
        {
            return;
        }

        if (needClose)
        {
            _lastListener = Close;
        }

        // The added step starts the next stage after 2 real seconds.
        _lastListener += delegate
        {
            StartCoroutine(SwitchStage(2));
        };
        _lastParents.Clear();

        foreach (GameObject go in newGameObject)
        {
            _lastParents.Add(go.transform.parent);
            // SetParent makes the object the last child of the panel's parent, so the UI draws it
            // after, and so over, the panel.
            go.transform.SetParent(tutorialPanel.transform.parent);

            // AxisTouchButton is checked first; an object with neither component is lifted but
            // gets no listener.
            if (go.GetComponent<AxisTouchButton>() != null)
            {
                go.GetComponent<AxisTouchButton>().downButton += _lastListener;
            }
            else if (go.GetComponent<Button>() != null)
            {
                go.GetComponent<Button>().onClick.AddListener(_lastListener);
            }
        }
    }

    /// <summary>
    /// Undoes SetLastGameObject: each object goes back to the parent saved at the same index, and
    /// its listener is removed.
    /// </summary>
    private void SetLastGameObjectNull()
    {
        if (_lastGameObjects.Count == 0)
        {
            return;
        }

        int count = 0;

        foreach (GameObject go in _lastGameObjects)
        {
            go.transform.parent = _lastParents[count];

            if (go.GetComponent<AxisTouchButton>() != null)
            {
                // Assigning null drops every downButton handler, not only _lastListener.
                go.GetComponent<AxisTouchButton>().downButton = null;
            }
            else if (go.GetComponent<Button>() != null)
            {
                go.GetComponent<Button>().onClick.RemoveListener(_lastListener);
            }

            count += 1;
        }
        _lastGameObjects.Clear();
    }

    private void LoadShop()
    {
        GameControllers.Instance.GameState = GameState.SHOP;
        Scores.Instance.CurrentMap = "ShopScene";
        StartCoroutine(GameControllers.Instance.LoadLoadScene());
    }

    /// <summary>
    /// The collision string is ignored; any collision while subscribed advances the stage.
    /// </summary>
    private void OnCollisionAction(string s)
    {
        NextStage();
    }

    /// <summary>
    /// Does nothing once the tutorial is passed or when no TutorialManager is in the scene.
    /// </summary>
    public static void StaticNextState()
    {
        if (Scores.Instance.TutorialPassed)
        {
            return;
        }
        TutorialManager tut = FindObjectOfType<TutorialManager>();

        if (tut)
        {
            tut.NextStage();
        }
    }

    /// <summary>
    /// Works in two phases. If the active text's Break flag is not set, it only sets the flag,
    /// clears _close and returns, so a later call does the real close.
    /// </summary>
    public void Close()
    {
        if (_baseText.gameObject.activeSelf)
        {
            if (!_baseText.Break)
            {
                _baseText.Break = true;
                _close = false;
                return;
            }
        }
        else
        {
            if (!_addictiveText.Break)
            {
                _addictiveText.Break = true;
                _close = false;
                return;
            }
        }

        if (_close)
        {
            return;
        }

        if (RespawnCar.Instance != null)
        {
            RespawnCar.Instance.MuteCar(false);
        }

        if (StatisticsVariable.Instance != null)
        {
            // Time goes back to 0.1 when slow motion is active, otherwise to 1.
            Time.timeScale = StatisticsVariable.Instance.SlowMoModeActive ? 0.1f : 1f;
        }
        else
        {
            Time.timeScale = 1;
        }

        tutorialPanel.SetActive(false);
    }
}
