/*
 * Runs the main menu by reacting to GameControllers.GameStateChanged. Garage and shop states
 * switch scenes; other states play bottom-panel transitions on the animator. Awake stores
 * Instance, sets the frame rate to 30, subscribes to the state event and to
 * UpPanelManager.ToLastStateAction, and unlocks the derby and career buttons by enemies destroyed.
 * Start shows the store link for the platform, applies the current state once and loads the garage
 * screenshot. Button handlers only assign GameControllers.Instance.GameState. ToLastState handles
 * back navigation, and OnDestroy unsubscribes and restores 60 fps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Found in children. Layer 1 holds the bottom-panel clips that PlayAnim plays by name.
    /// </summary>
    private Animator _animator;
    private float _curTime;
    private float _curMoney;
    private bool _changedMoney;

    [Header("Скрин гаража")]
    [SerializeField]
    private Image _screenGarageImage;

    private float _time;

    public static MainMenuManager Instance { get; set; }

    private MainMenuManager _instance;

    [Header("Ссылка на магазин платформы")]
    [SerializeField]
    private GameObject _googlePlayLink;
    [SerializeField]
    private GameObject _appStoreLink;
    [SerializeField]
    private GameObject _waitingConnect;

    [Header("Таймеры")]
    [SerializeField]
    private Text _onlineReleaseText;

    [SerializeField]
    private Text _challengeReleaseText;

    private float _needTime = 1f;

    [SerializeField]
    private Text _needKillToUnlockDerbi;
    [SerializeField]
    private GameObject _needKillToUnlockDerbiTint;
    [SerializeField]
    private Button _derbiButton;

    [SerializeField]
    private Text _needKillToUnlockCareer;
    [SerializeField]
    private GameObject _needKillToUnlockCareerTint;
    [SerializeField]
    private Button _careerButton;

    private void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 30;

        _animator = GetComponentInChildren<Animator>();
        // Both subscriptions are removed in OnDestroy.
        GameControllers.GameStateChanged += OnGameStateChanged;
        UpPanelManager.ToLastStateAction += ToLastState;

        // With 45 enemies destroyed, the "%" in the localized text becomes 25. At 70 or more the
        // label and tint are hidden and the button becomes interactable. This code only unlocks,
        // so the locked look must come from the scene.
        if (Scores.Instance.EnemyDestroyed < 70)
        {
            _needKillToUnlockDerbi.text = LanguageManager.GetWordOfCurrentLanguage("For Unlock Kill Cars").Replace("%", (70 - Scores.Instance.EnemyDestroyed).ToString());
        }
        else
        {
            _needKillToUnlockDerbi.gameObject.SetActive(false);
            _derbiButton.interactable = true;
            _needKillToUnlockDerbiTint.SetActive(false);
        }

        // Same rule with a threshold of 100, so 45 destroyed shows 55 remaining.
        if (Scores.Instance.EnemyDestroyed < 100)
        {
            _needKillToUnlockCareer.text = LanguageManager.GetWordOfCurrentLanguage("For Unlock Kill Cars").Replace("%", (100 - Scores.Instance.EnemyDestroyed).ToString());
        }
        else
        {
            _needKillToUnlockCareer.gameObject.SetActive(false);
            _careerButton.interactable = true;
            _needKillToUnlockCareerTint.SetActive(false);
        }
    }

    private void Start()
    {
        _appStoreLink.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        _googlePlayLink.SetActive(Application.platform == RuntimePlatform.Android);

        // Applies a state that was set before this object existed. For garage or shop states this
        // starts a scene load straight away.
        OnGameStateChanged(GameControllers.Instance.GameState, GameControllers.Instance.LastState);

        LoadImageForGarage();
    }

    private IEnumerator UpdateOnline()
    {
        var needLie = false;
        var players = needLie ? Mathf.Max(PhotonNetwork.countOfPlayers, 20 + Random.Range(-3, 3)) : PhotonNetwork.countOfPlayers;
        _challengeReleaseText.text = String.Empty;
        while (true)
        {
            if (needLie)
            {
                players = (int)Mathf.Clamp(players + Random.Range(-1, 2), 4f, float.PositiveInfinity);
            }
            var rooms = Mathf.Max(PhotonNetwork.countOfRooms, players / 4);
            _onlineReleaseText.text = LanguageManager.GetWordOfCurrentLanguage("Players Text") + players;

            if (needLie)
            {
                yield return new WaitForSeconds(Random.Range(1f, 3f));
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private void Update()
    {
    }

    private void LoadImageForGarage()
    {
        // In the editor the folder is the parent of persistentDataPath, resolved by GetFullPath.
        // CreateDirectory does nothing if the folder already exists.
        var checkDir = Application.persistentDataPath;
        if (Application.isEditor)
        {
            var editorDir = checkDir + "/../";
            checkDir = Path.GetFullPath(editorDir);
        }
        Directory.CreateDirectory(checkDir);
        // The file name is CurrentCar plus "_big.jpg". If that file is missing, a built-in
        // resource sprite is shown instead.
        var path = Path.Combine(checkDir, Scores.Instance.CurrentCar + "_big.jpg");

        if (!File.Exists(path))
        {
            _screenGarageImage.sprite = Resources.Load<Sprite>("screen_my_cars");
            return;
        }

        var data = File.ReadAllBytes(path);
        // LoadImage replaces the 466x636 starting size with the real dimensions of the decoded
        // image.
        var texture = new Texture2D(466, 636);
        texture.LoadImage(data);
        _screenGarageImage.sprite = texture.ToSprite();
    }


    /// <summary>
    /// Blocks a second rewarded-ad request while one is pending. OnWatchAdsComplete clears it
    /// whether the ad succeeded or not.
    /// </summary>
    private bool waitAds;

    private void OnGameStateChanged(GameState newState, GameState lastState)
    {

        // Garage and shop states set CurrentMap, start the load-scene coroutine and return without
        // any menu animation. ONLINE_MENU shows the award dialog when the counter is 0, 2 or 4,
        // which is the first, third and fifth visit, and it increments the counter on every visit.
        // Challenge, career and derby states send a tracking event.
        switch (newState)
        {
            case GameState.GARAGE:
            case GameState.GARAGE_UPGRADE:
            case GameState.GARAGE_STYLING:
                Scores.Instance.CurrentMap = "GarageScene";
                StartCoroutine(GameControllers.Instance.LoadLoadScene());
                return;
            case GameState.SHOP:
                Scores.Instance.CurrentMap = "ShopScene";
                StartCoroutine(GameControllers.Instance.LoadLoadScene());
                return;
            case GameState.ONLINE_MENU:
                switch (Scores.Instance.ShowedOnlineMessage)
                {
                    case 0:
                    case 2:
                    case 4:
                        var rewardWindow = Instantiate(Resources.Load<GameObject>("Show Award Dialog Window"), _animator.transform)
                            .GetComponent<BaseDialogueWindow>();
                        // The dialog destroys itself once its YesAction fires.
                        rewardWindow.YesAction += () => Destroy(rewardWindow.gameObject);
                        break;
                }
                Scores.Instance.ShowedOnlineMessage++;
                break;
            case GameState.CHALLENGES:
            case GameState.CARIERE_MENU:
            case GameState.DERBI_MENU:
                GameControllers.TrackEvent("SelectGameMode", GameControllers.GetEnumName(newState), true);
                break;
        }

        StartCoroutine(PlayAnim(newState, lastState));
    }

    /// <summary>
    /// First plays the closing "... Bottom 0" clip on layer 1 for the state being left and waits
    /// until its normalizedTime reaches 1. It then waits for GameControllers.PlayAnim and finally
    /// plays the opening clip for the new state. A state not listed skips the wait or plays no
    /// bottom clip.
    /// </summary>
    private IEnumerator PlayAnim(GameState newState, GameState lastState)
    {
        var needWait = true;
        switch (lastState)
        {
            case GameState.MAIN_MENU:
                _animator.Play("Main Bottom 0", 1);
                break;
            case GameState.GARAGE_MENU:
                _animator.Play("Garage Bottom 0", 1);
                break;
            case GameState.GARAGE_ONLINE_MENU:
                _animator.Play("Online Garage Bottom 0", 1);
                break;
            case GameState.SHOP_MENU:
                _animator.Play("Shop Bottom 0", 1);
                break;
            case GameState.SUBSCRIPTIONS:
            case GameState.INFO_MENU:
            case GameState.SETTINGS_MENU:
            case GameState.PROFILE_MENU:
                _animator.Play("Default Bottom 0", 1);
                break;
            case GameState.ONLINE_MENU:
                _animator.Play("Online Bottom 0", 1);
                break;
            default:
                needWait = false;
                break;
        }
        if (needWait)
        {
            // Waits one real frame first so the state info read next reflects the clip just
            // started. Realtime waits keep the wait working while timeScale is 0.
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            while (_animator.GetCurrentAnimatorStateInfo(1).normalizedTime < 1)
            {
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
        }

        yield return StartCoroutine(GameControllers.PlayAnim(newState, lastState, _animator));
        switch (newState)
        {
            case GameState.MAIN_MENU:
                _animator.Play("Main Bottom", 1);
                break;
            case GameState.GARAGE_MENU:
                _animator.Play("Garage Bottom", 1);
                break;
            case GameState.GARAGE_ONLINE_MENU:
                _animator.Play("Online Garage Bottom", 1);
                break;
            case GameState.SHOP_MENU:
                _animator.Play("Shop Bottom", 1);
                break;
            case GameState.INFO_MENU:
            case GameState.SETTINGS_MENU:
            case GameState.PROFILE_MENU:
            case GameState.SUBSCRIPTIONS:
                _animator.Play("Default Bottom", 1);
                break;
            case GameState.ONLINE_MENU:
                _animator.Play("Online Bottom", 1);
                break;
        }
    }

    /// <summary>
    /// Each To… handler only assigns GameState. What follows depends on that property's setter and
    /// its listeners, such as OnGameStateChanged here.
    /// </summary>
    public void ToMainMenu()
    {
        GameControllers.Instance.GameState = GameState.MAIN_MENU;
    }

    public void ToGarage()
    {
        GameControllers.Instance.GameState = GameState.GARAGE_MENU;
    }

    public void ToOnlineGarage()
    {
        GameControllers.Instance.GameState = GameState.GARAGE_ONLINE_MENU;
    }

    public void ToShop()
    {
        GameControllers.Instance.GameState = GameState.SHOP_MENU;
    }

    public void ToCariere()
    {
        GameControllers.Instance.GameState = GameState.CARIERE_MENU;
    }

    public void ToDerbi()
    {
        GameControllers.Instance.GameState = GameState.DERBI_MENU;
    }

    public void ToInfo()
    {
        GameControllers.Instance.GameState = GameState.INFO_MENU;
    }

    public void ToSettings()
    {
        GameControllers.Instance.GameState = GameState.SETTINGS_MENU;
    }

    public void ToProfile()
    {
        GameControllers.Instance.GameState = GameState.PROFILE_MENU;
    }

    public void ToTuning()
    {
        GameControllers.Instance.GameState = GameState.GARAGE_STYLING;
    }

    public void ToUpgrade()
    {
        GameControllers.Instance.GameState = GameState.GARAGE_UPGRADE;
    }



    public void ToGarageScene()
    {
        GameControllers.Instance.GameState = GameState.GARAGE;
    }

    public void ToShopScene()
    {
        GameControllers.Instance.GameState = GameState.SHOP;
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

    public void ToSubscriptions()
    {
        GameControllers.Instance.GameState = GameState.SUBSCRIPTIONS;
    }

    public void ToChallenges()
    {
        GameControllers.Instance.GameState = GameState.CHALLENGES;
    }

    public void ToOnline()
    {
        GameControllers.Instance.GameState = GameState.ONLINE_MENU;
    }

    /// <summary>
    /// A completed purchase navigates the same way as the back button.
    /// </summary>
    public void OnPurchaseAddMoneyComplete(Product product)
    {
        ToLastState();
    }

    public void WaitingForConnectShow(bool active)
    {
        _waitingConnect.SetActive(active);
    }

    public void OnWatchAds()
    {
        if (waitAds)
        {
            return;
        }
        waitAds = true;

        AdDisplayer.Instance.ShowRewardedAd("not-used", OnWatchAdsComplete);
    }

    private void OnWatchAdsComplete(bool success)
    {
        waitAds = false;
        if (!success)
        {
            return;
        }

        ToLastState();
    }
    public void OnPurchaseDisableAdsComplete(Product product)
    {
        ToLastState();
    }

    /// <summary>
    /// From MAIN_MENU this quits the app. From credits, boxes, career, derby, gold, the shop scene
    /// or the garage scene it goes to the main menu. Any other state returns to LastState; for
    /// example, SETTINGS_MENU opened from MAIN_MENU goes back to MAIN_MENU.
    /// </summary>
    public void ToLastState()
    {
        switch (GameControllers.Instance.GameState)
        {
            case GameState.MAIN_MENU:
                Quit();
                break;
            case GameState.CREDITS_MENU:
            case GameState.BOXES:
            case GameState.CARIERE_MENU:
            case GameState.DERBI_MENU:
            case GameState.GOLD_MENU:
                ToMainMenu();
                break;
            case GameState.SHOP:
                ToMainMenu();
                break;
            case GameState.GARAGE:
                ToMainMenu();
                break;
            default:
                GameControllers.Instance.GameState = GameControllers.Instance.LastState;
                break;
        }
    }

    public void LoadOnline()
    {
    }

    /// <summary>
    /// Hides the waiting indicator and leaves any network rooms.
    /// </summary>
    public void UnloadOnline()
    {
        WaitingForConnectShow(false);
        ConnectToRandomManager.LeaveRooms(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    private void OnDestroy()
    {
        GameControllers.GameStateChanged -= OnGameStateChanged;
        UpPanelManager.ToLastStateAction -= ToLastState;
        // Restores the frame rate that Awake lowered to 30.
        Application.targetFrameRate = 60;
    }
}
