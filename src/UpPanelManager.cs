/*
 * Drives the menus' top bar. It animates the money, gold, level, cups and level-progress readouts,
 * shows the nickname, rank, emblem and flag, and keeps the reward-box badge and countdown current.
 * Awake subscribes to the Scores value and string events and to GameControllers state changes, and
 * OnDestroy removes those handlers and clears the static Instance. Each game state maps to an
 * animator state name, and PlayAnim switches to it after playing the previous layout's " 0"
 * variant. Update polls box counts and timers every frame, reads horizontal mouse drags as swipes
 * between menu states, and routes Escape to ToLastState.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UpPanelManager : MonoBehaviour
{
    [Header("Коробка награды")]
    [SerializeField]
    private GameObject _lockedBox;
    [SerializeField]
    private Text _waitForUnlockTimeText;
    [SerializeField]
    private Text _boxNumbersText;
    [SerializeField]
    private GameObject _unlockedBox;
    [SerializeField]
    private GameObject _foradsBox;

    [Header("Отключение рекламы")]
    [SerializeField]
    private GameObject _disableAds;
    
    [Header("Звания")]
    [SerializeField]
    private Image _rankImage;
    [SerializeField]
    private GameObject _rankNoText;
    [SerializeField]
    private Transform _medalsTransform;

    [Header("Пользовательские показатели")]
    [SerializeField]
    private Text _currentMoney;
    [SerializeField]
    private Text _currentACs;
    [SerializeField]
    private Text _currentLevel;
    [SerializeField]
    private Text _currentCups;
    [SerializeField]
    private Text _currentNickname;
    [SerializeField]
    private Image _currentPoints;
    [SerializeField]
    private Image _currentFlag;
    [SerializeField]
    private Image _currentEmbleme;

    /// <summary>
    /// Starts with an empty handler, so Invoke in ToLastState does not throw when nothing else has
    /// subscribed.
    /// </summary>
    public static event Action ToLastStateAction = () => { };
    /// <summary>
    /// A drag counts as a swipe once it exceeds a fifth of the screen width; on a 1080-pixel-wide
    /// screen that is 216 pixels.
    /// </summary>
    private readonly float _swipeThreshold = Screen.width / 5f;

    private Vector2 lastPosition;

    private bool canSwipe;
    private float mousePositionStartX;
    private float dragAmount;

    /// <summary>
    /// Name of the animator state last switched to. "None" means no layout has been shown yet, so
    /// PlayAnim skips the exit clip and waits half a second instead.
    /// </summary>
    private string _lastBackButtonState = "None";
    private Animator _animator;

    public GameObject TintImage;

    [Header("Контейнер для затемнения")]
    [SerializeField]
    public Transform Container;

    private void Awake()
    {
        _animator = GetComponent<Animator>();

        // Static reference to the live panel; OnDestroy sets it back to null.
        Instance = this;

        Scores.OnValueChanged += OnValueChanged;
        GameControllers.GameStateChanged += OnGameStateChanged;
        Scores.OnValueChanged += OnValueChanged;
        Scores.OnStringChanged += OnStringChanged;
    }

    private void Start()
    {
        // Applies the layout for the state that is already current when the panel starts, passing
        // NONE as the previous state.
        OnGameStateChanged(GameControllers.Instance.GameState, GameState.NONE);

        // Each counter counts up from 0 to its stored value, with the same one-second delay and
        // two-second run used for later changes.
        StartCoroutine(ChangeValue(_currentMoney, 0, Scores.Instance.Money));
        StartCoroutine(ChangeValue(_currentACs, 0, Scores.Instance.Gold));
        StartCoroutine(ChangeValue(_currentLevel, 0, Scores.Instance.Level));
        StartCoroutine(ChangeValue(_currentCups, 0, Scores.Instance.Cups));
        _disableAds.SetActive(!Scores.Instance.DisableAds);

        // Fraction of the current level already earned: the points above the cumulative total of
        // earlier levels, divided by the points this level needs. For example, Points 350,
        // LevelSums[Level - 1] 300 and LevelValues[Level] 200 give 0.25; at level 0 nothing is
        // subtracted.
        var points = ((float)Scores.Instance.Points - (Scores.Instance.Level == 0 ? 0 : Scores.LevelSums[Scores.Instance.Level - 1])) / (float)Scores.LevelValues[Scores.Instance.Level];
        StartCoroutine(ChangeValue(_currentPoints, points));

        _currentNickname.text = Scores.Instance.Nickname;

        // The resource name embeds the rank number in parentheses, so rank 3 loads "Ranks/rank
        // (3)".
        _rankImage.sprite = Resources.Load<Sprite>("Ranks/rank (" + Scores.Instance.Rank + ")");
        _rankNoText.SetActive(false);


        _currentEmbleme.sprite = Resources.Load<Sprite>("emblemes/" + Scores.Instance.Embleme);

        StartCoroutine(GameControllers.Instance.LoadSprite(_currentFlag, "flags/" + Scores.Instance.Country, ".png"));
    }

    private void OnGameStateChanged(GameState newState, GameState lastState)
    {
        var name = string.Empty;

        switch (newState)
        {
            case GameState.MAIN_MENU:
            case GameState.GARAGE_MENU:
            case GameState.SHOP_MENU:
            case GameState.SETTINGS_MENU:
                name = "User Box Money";
                break;

            case GameState.SHOP:
            case GameState.GARAGE_UPGRADE:
            case GameState.INFO_MENU:
            case GameState.PROFILE_MENU:
                name = "Back Box Money";
                break;

            case GameState.GARAGE:
                name = "Back Box";
                break;

            case GameState.GARAGE_CART:
            case GameState.GARAGE_SKINS:
            case GameState.GARAGE_WHEELS:
            case GameState.GARAGE_DETAILS:
            case GameState.GARAGE_STYLING:
                name = "Back Box Cart Money";
                break;

            case GameState.CHALLENGES:
            case GameState.SUBSCRIPTIONS:
            case GameState.BOXES:
            case GameState.CREDITS_MENU:
            case GameState.GOLD_MENU:
            case GameState.CARIERE_MENU:
            case GameState.DERBI_MENU:
                name = "Back Box Money";
                break;

            case GameState.GARAGE_ONLINE_MENU:
            case GameState.ONLINE_MENU:
                name = "User Ranks Money";
                break;

            case GameState.DIALOGUE:
                name = "User Money";
                break;

            case GameState.SETTINGS_GAME:
            case GameState.PAUSE:
                name = "Back Money";
                break;

            default:
                name = "None";
                break;
        }

        // Only a changed layout starts the animation, so moving between states that share one,
        // such as MAIN_MENU and SHOP_MENU, leaves the bar as it is.
        if (_lastBackButtonState != name)
            StartCoroutine(PlayAnim(name));
    }

    /// <summary>
    /// Plays the previous layout's exit clip (its name plus " 0") to its end, then the new layout's
    /// clip to its end. When either clip is missing it waits half a second instead. All waits use
    /// real time, so they keep running when the time scale is zero.
    /// </summary>
    private IEnumerator PlayAnim(string newAnime)
    {
        if (_lastBackButtonState != "None" && _animator.HasState(0, Animator.StringToHash(_lastBackButtonState + " 0")))
        {
            _animator.Play(_lastBackButtonState + " 0", 0);
            // One frame is yielded before reading the state info, because Play takes effect on the
            // next animator update; without it, normalizedTime would still belong to the old clip.
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        else
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        // The stored name changes only after the exit clip ends, so a state change arriving during
        // that wait is still compared with the previous name.
        _lastBackButtonState = newAnime;

        if (_animator.HasState(0, Animator.StringToHash(newAnime)))
        {
            _animator.Play(newAnime, 0);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        else
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    /// <summary>
    /// Only nickname, country and emblem changes are handled; other string types are ignored.
    /// </summary>
    private void OnStringChanged(ValueType type, string oldValue, string newValue)
    {
        switch (type)
        {
            case ValueType.NICKNAME:
                _currentNickname.text = newValue;
                break;
            case ValueType.COUNTRY:
                StartCoroutine(GameControllers.Instance.LoadSprite(_currentFlag, "flags/" + newValue, ".png"));
                break;
            case ValueType.EMBLEME:
                _currentEmbleme.sprite = Resources.Load<Sprite>("emblemes/" + newValue);
                break;
        }
    }

    private void Update()
    {
        SwipeAction();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToLastState();
        }

        // Recomputed every frame from all three box kinds. The badge hides at zero and otherwise
        // reads, for example, "x3".
        var boxNumber = Scores.Instance.AvailablesSimpleBoxes
                        + Scores.Instance.AvailablesGoldBoxes
                        + Scores.Instance.AvailablesPlatinumBoxes;

        _boxNumbersText.gameObject.SetActive(boxNumber != 0);
        _boxNumbersText.text = "x" + boxNumber;

        _disableAds.SetActive(!Scores.Instance.DisableAds);

        // When a box can be opened, the unlocked icon is shown and the countdown is not updated.
        var state = BoxController.Instance.ReturnBestState();

        _unlockedBox.SetActive(state);
        _lockedBox.SetActive(!state);

        if (state)
            return;

        var time = BoxController.Instance.ReturnBestTime();

        // Two digits per field, so 1 hour 5 minutes 9 seconds shows as 01:05:09.
        _waitForUnlockTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
    }

    /// <summary>
    /// Tracks the horizontal distance from the press point while the button is held; a negative
    /// drag means the pointer moved left.
    /// </summary>
    private void SwipeAction()
    {
        if (Input.GetMouseButtonDown(0))
        {
            canSwipe = true;
            mousePositionStartX = Input.mousePosition.x;
        }

        if (Input.GetMouseButton(0) && canSwipe)
        {
            dragAmount = Input.mousePosition.x - mousePositionStartX;
        }

        // dragAmount keeps its last value after release, but canSwipe stays false until the next
        // press, which recomputes dragAmount as zero on that same frame. As a result, one press
        // triggers at most one state change.
        if (!(Mathf.Abs(dragAmount) > _swipeThreshold) || !canSwipe)
            return;

        canSwipe = false;

        // Left swipes move main menu to shop, garage to main menu, credits to boxes and gold to
        // credits. Right swipes move main menu to garage, shop to main menu, credits to gold and
        // boxes to credits. Other states ignore swipes.
        switch (GameControllers.Instance.GameState)
        {
            case GameState.MAIN_MENU:
                if (dragAmount < 0)
                    ToShop();
                else
                    ToGarage();
                break;

            case GameState.GARAGE_MENU:
                if (dragAmount < 0)
                    ToMainMenu();
                break;

            case GameState.SHOP_MENU:
                if (dragAmount > 0)
                    ToMainMenu();
                break;

            case GameState.CREDITS_MENU:
                if (dragAmount < 0)
                    ToBoxes();
                else
                    ToGold();
                break;

            case GameState.GOLD_MENU:
                if (dragAmount < 0)
                    ToCredits();
                break;

            case GameState.BOXES:
                if (dragAmount > 0)
                    ToCredits();
                break;
        }
    }

    /// <summary>
    /// Back navigation is ignored before the tutorial is passed and while a dialogue window is
    /// open; otherwise it is left to the subscribers of ToLastStateAction.
    /// </summary>
    public void ToLastState()
    {
        if (!Scores.Instance.TutorialPassed || BaseDialogueWindow.DialogActive)
            return;

        ToLastStateAction.Invoke();
    }

    public void DisableAds()
    {
        _disableAds.SetActive(false);
    }

    public void TryDisableAds()
    {
        GameControllers.TrackEvent("ClickOnNoAds", string.Empty, true);

        var removeAdsWindow = Resources.Load<GameObject>("Remove Ads Dialog Window");

        // The dialog prefab is placed under the first Canvas found in the scene.
        Instantiate(removeAdsWindow, FindObjectOfType<Canvas>().transform).GetComponent<RemoveAdsDialogueWindow>();

    }

    /// <summary>
    /// Text counters animate from the old value to the new one. The points bar ignores the event
    /// values and recomputes the level fraction from Scores with the same formula as Start.
    /// </summary>
    private void OnValueChanged(ValueType type, int oldValue, int newValue)
    {
        switch (type)
        {
            case ValueType.MONEY:
                StartCoroutine(ChangeValue(_currentMoney, oldValue, newValue));
                break;

            case ValueType.POINTS:
                var pts = ((float)Scores.Instance.Points - (Scores.Instance.Level == 0 ? 0 : Scores.LevelSums[Scores.Instance.Level - 1])) / (float)Scores.LevelValues[Scores.Instance.Level];
                StartCoroutine(ChangeValue(_currentPoints, pts));
                break;

            case ValueType.LEVEL:
                StartCoroutine(ChangeValue(_currentLevel, oldValue, newValue));
                break;

            case ValueType.GOLD:
                StartCoroutine(ChangeValue(_currentACs, oldValue, newValue));
                break;

            case ValueType.CUPS:
                StartCoroutine(ChangeValue(_currentCups, oldValue, newValue));
                break;
        }
    }

    /// <summary>
    /// Waits one real-time second, then counts from oldValue to newValue over two real-time
    /// seconds, truncating to int, and finally writes newValue exactly. For example, 100 to 300
    /// shows 200 one second into the count.
    /// </summary>
    public static IEnumerator ChangeValue(Text text, int oldValue, int newValue)
    {
        yield return new WaitForSecondsRealtime(1f);
        float time = 0;

        while (time < 2)
        {
            time += Time.unscaledDeltaTime;

            text.text = ((int)Mathf.Lerp(oldValue, newValue, time / 2f)).ToString();

            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }

        text.text = newValue + string.Empty;
    }

    /// <summary>
    /// Fills the bar from 0 up to value rather than from its previous fill, with the same
    /// one-second delay and two-second run as the text counter.
    /// </summary>
    public static IEnumerator ChangeValue(Image image, float value)
    {
        yield return new WaitForSecondsRealtime(1f);
        float time = 0;

        while (time < 2)
        {
            time += Time.unscaledDeltaTime;

            image.fillAmount = Mathf.Lerp(0, value, time / 2f);

            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }

        image.fillAmount = value;
    }

    /// <summary>
    /// Each of these navigation methods only assigns GameControllers.Instance.GameState.
    /// </summary>
    public void ToMainMenu()
    {
        GameControllers.Instance.GameState = GameState.MAIN_MENU;
    }

    public void ToGarage()
    {
        GameControllers.Instance.GameState = GameState.GARAGE_MENU;
    }

    public void ToShop()
    {
        GameControllers.Instance.GameState = GameState.SHOP_MENU;
    }

    public void ToBoxes()
    {
        GameControllers.Instance.GameState = GameState.BOXES;
    }

    public void ToCredits()
    {
        GameControllers.Instance.GameState = GameState.CREDITS_MENU;
    }

    public void ToGold()
    {
        GameControllers.Instance.GameState = GameState.GOLD_MENU;
    }

    public void ToProfile()
    {
        GameControllers.Instance.GameState = GameState.PROFILE_MENU;
    }

    public void ToCart()
    {
        GameControllers.Instance.GameState = GameState.GARAGE_CART;
    }

    /// <summary>
    /// Removes the handlers added in Awake, so the static events no longer call into a destroyed
    /// panel.
    /// </summary>
    private void OnDestroy()
    {
        Scores.OnValueChanged -= OnValueChanged;
        GameControllers.GameStateChanged -= OnGameStateChanged;
        Scores.OnValueChanged -= OnValueChanged;
        Scores.OnStringChanged -= OnStringChanged;

        Instance = null;
    }

    public static UpPanelManager Instance;
}
