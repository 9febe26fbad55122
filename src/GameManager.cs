/*
 * Runs the in-race HUD and the game state reactions for one gameplay scene. Awake registers the
 * instance and hooks static game mode, game state and back-navigation events. Start lays out the
 * HUD for the current Scores game mode and resets gravity, audio routing and slow motion. Each
 * LateUpdate, once a player CarDamageManager exists, CheckOnEndGame refreshes the nitro bars,
 * time, distance, speed and gear text. Game state changes drive Time.timeScale, the pause menu
 * buttons and animator transitions, while most button handlers only set
 * GameControllers.Instance.GameState and let OnGameStateChanged act.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null from this manager's destruction until
    /// the next one wakes.
    /// </summary>
    public static GameManager Instance;

    [Header("Пункты паузы")]
    [SerializeField]
    private GameObject _toMenuButton;

    [SerializeField]
    private GameObject _settingsButton;

    [SerializeField]
    private GameObject _restartButton;

    [SerializeField]
    private GameObject _resumeButton;

    [SerializeField]
    private GameObject _showLeaderboardButton;

    [SerializeField]
    private GameObject _nextButton;

    [Header("Общее")]
    [SerializeField]
    private GameObject _slowButton;

    [SerializeField]
    private GameObject _refreshButton;

    [SerializeField]
    private GameObject _destroyButton;

    [SerializeField]
    private RectTransform _cameraButton;

    [SerializeField]
    private RectTransform _nitroButton;

    [SerializeField]
    private Image _nitroCircle;

    [SerializeField]
    private Image _nitroValue;

    [SerializeField]
    private HealthController _healthController;

    private CameraFilterPack_Blur_Focus _cameraFocus;
    private GameObject _currentWindow;
    private Animator _animator;
    private StatisticsVariable _statisticsVariable;
    /// <summary>
    /// Makes the test drive timeout dialog appear once per expiry; ContinueTestDrive clears it
    /// after a successful ad so a later expiry can show the dialog again.
    /// </summary>
    bool _messageShowed;
    private DialogueWindow _endGameMessage;
    /// <summary>
    /// Hidden by BackOutCar before the car is reset.
    /// </summary>
    public Text ReverseCountText;

    [Header("Карьера"), Space(3)]
    [SerializeField]
    private GameObject _carrerPanel;

    [SerializeField]
    private Text _speedText;

    [SerializeField]
    private Text _turnText;

    /// <summary>
    /// Index 0 is shown while slow motion is on and index 1 while it is off, so each array needs at
    /// least two sprites; the Rus array is used when the current language is "Russian".
    /// </summary>
    [SerializeField]
    private Sprite[] _buttonsSlow;

    [SerializeField]
    private Sprite[] _buttonsSlowRus;

    [Header("Испытания"), Space(3)]
    [SerializeField]
    private Text _timeText;

    [SerializeField]
    private GameObject _challengePanel;

    [SerializeField]
    private GameObject _challengeTurnObject;

    [SerializeField]
    private Text _challengeTurn;

    [Header("Дерби"), Space(3)]
    [SerializeField]
    private Text _derbiTimeText;

    [SerializeField]
    private GameObject _derbiPanel;

    /// <summary>
    /// Only the anchored position, anchors and, for the camera, the pivot of these two are read;
    /// Start copies them onto the nitro and camera buttons in derby and online modes.
    /// </summary>
    [SerializeField]
    private RectTransform _derbiNitroPos;

    [SerializeField]
    private RectTransform _derbiCameraPos;

    [SerializeField]
    private GameObject _showInGameLeaderBoardButton;

    [SerializeField]
    private GameObject _minimap;

    [SerializeField]
    private GameObject _challangeCompleteGameObject;

    [SerializeField]
    private Text _challangeCompleteText;

    [SerializeField]
    private Text _scoreText;

    [SerializeField]
    private Text _killsText;

    /// <summary>
    /// Handlers are added to static events here and removed in OnDestroy; without the removal the
    /// static events would keep referencing a destroyed manager after the scene unloads.
    /// </summary>
    private void Awake() {
        Debug.Log(GameControllers.Instance.GameState);
        Scores.Instance.CurrentMap = SceneManager.GetActiveScene().name;
        Scores.GameModeChanged += GameModeChanged;
        GameControllers.GameStateChanged += OnGameStateChanged;
        UpPanelManager.ToLastStateAction += ToLastState;
        Instance = this;
    }

    private void Start() {
        _animator = GetComponent<Animator>();
        _cameraFocus = FindObjectOfType<CameraFilterPack_Blur_Focus>();
        _statisticsVariable = StatisticsVariable.Instance;
        // Derby and online race/bomb modes move the nitro and camera buttons to the derby layout
        // and show the in-game leaderboard button; online race and bomb also hide restart and
        // reuse the challenge panel for lap display. Modes not listed keep the scene's default
        // layout.
        switch (Scores.Instance.GameMode) {
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
                _derbiPanel.SetActive(true);
                _nitroButton.anchoredPosition = _derbiNitroPos.anchoredPosition;
                _nitroButton.anchorMin = _derbiNitroPos.anchorMin;
                _nitroButton.anchorMax = _derbiNitroPos.anchorMax;
                _cameraButton.anchoredPosition = _derbiCameraPos.anchoredPosition;
                _cameraButton.anchorMin = _derbiCameraPos.anchorMin;
                _cameraButton.anchorMax = _derbiCameraPos.anchorMax;
                _cameraButton.pivot = _derbiCameraPos.pivot;
                _showInGameLeaderBoardButton.SetActive(true);
                break;
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                _restartButton.SetActive(false);

                _challengePanel.SetActive(true);
                _challengeTurnObject.SetActive(true);
                _nitroButton.anchoredPosition = _derbiNitroPos.anchoredPosition;
                _nitroButton.anchorMin = _derbiNitroPos.anchorMin;
                _nitroButton.anchorMax = _derbiNitroPos.anchorMax;
                _cameraButton.anchoredPosition = _derbiCameraPos.anchoredPosition;
                _cameraButton.anchorMin = _derbiCameraPos.anchorMin;
                _cameraButton.anchorMax = _derbiCameraPos.anchorMax;
                _cameraButton.pivot = _derbiCameraPos.pivot;
                _showInGameLeaderBoardButton.SetActive(true);
                break;
            case GameMode.Challenge:
                _challengePanel.SetActive(true);
                break;
            case GameMode.Career:
            case GameMode.Freeride:
                _refreshButton.SetActive(true);
                _carrerPanel.SetActive(true);
                break;
            case GameMode.Testdrive:
                _timeText.gameObject.SetActive(true);
                _refreshButton.SetActive(true);
                _carrerPanel.SetActive(true);
                break;
        }

        // Physics.gravity is global and GravityInverter can change it, so each scene starts back
        // at standard downward gravity.
        Physics.gravity = new Vector3(0, -9.81f, 0);
        // Every AudioSource except one on an object named "Sound Manager" is routed to the sound
        // effects mixer group, so its volume follows that group.
        var audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
        foreach (var audioSource in audioSources) {
            if (audioSource.gameObject.name == "Sound Manager") continue;
            audioSource.outputAudioMixerGroup = InGamePrefabs.Instance.SoundAudioMixer;
        }

        switch (Scores.Instance.GameMode) {
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                _slowButton.SetActive(false);
                break;
            default:
                _slowButton.SetActive(true);
                break;
        }
        // Slow motion never carries over into a new scene; CheckOnSlow then sets timeScale to 1
        // and shows the off sprite.
        _statisticsVariable.SlowMoModeActive = false;
        CheckOnSlow();
    }

    public void SetSlowMode() {
        // Online modes leave slow motion untouched; otherwise each call flips the flag and
        // reapplies time scale and sprite, so going from off to on gives timeScale 0.1.
        switch (Scores.Instance.GameMode) {
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                return;
        }
        _statisticsVariable.SlowMoModeActive = !_statisticsVariable.SlowMoModeActive;
        CheckOnSlow();
    }

    private void CheckOnSlow()
    {
        // At 0.1, physics and every timer based on scaled deltaTime run at a tenth of normal
        // speed.
        Time.timeScale = _statisticsVariable.SlowMoModeActive ? 0.1f : 1f;
        _slowButton.GetComponent<Image>().sprite = LanguageManager.Instance.CurrentLanguage != "Russian" ? _buttonsSlow[_statisticsVariable.SlowMoModeActive ? 0 : 1] : _buttonsSlowRus[_statisticsVariable.SlowMoModeActive ? 0 : 1];
    }

    public void Update() {

        // Keyboard shortcuts: T toggles slow motion like the button, and R respawns the car only
        // in Freeride and only while a RespawnCar exists.
        if (Input.GetKeyDown(KeyCode.T)) {
            SetSlowMode();
        }
        if (Input.GetKeyDown(KeyCode.R) && RespawnCar.Instance) {
            if (Scores.Instance.GameMode == GameMode.Freeride) {
                RespawnCar.Instance.Respawn(false);
            }

        }
    }

    /// <summary>
    /// Called from LateUpdate every frame while a player car exists; updates the HUD and the
    /// per-run statistics, and in test drive also checks the time limit.
    /// </summary>
    private void CheckOnEndGame() {
        // Both bars show the fraction of nitro left: MaxNitroTime 5 and CurrentNitroTime 2 give (5
        // - 2) / 5 = 0.6.
        _nitroCircle.fillAmount = (CarDamageManager.Instance.MaxNitroTime-CarDamageManager.Instance.CurrentNitroTime)/ CarDamageManager.Instance.MaxNitroTime;
        _nitroValue.fillAmount = (CarDamageManager.Instance.MaxNitroTime - CarDamageManager.Instance.CurrentNitroTime) / CarDamageManager.Instance.MaxNitroTime;
        float currentSpeed = _statisticsVariable.CurrentSpeed;
        // Time and distance accumulate with scaled deltaTime, so they stop while timeScale is 0.
        // Distance adds |speed| × seconds / 3600, so speed 72 for 0.5 s adds 0.01.
        _statisticsVariable.CurrentTime += Time.deltaTime;
        _statisticsVariable.CurrentDistance += Time.deltaTime * Mathf.Abs(currentSpeed) / 3600;
        // Gear code from speed: below -2 gives -1 (shown "R"), -2 to 2 inclusive gives -2 (shown
        // "N" with speed shown as 0), then 1 under 20, 2 under 40, 3 under 60, 4 under 80, 5 under
        // 120, else 6; e.g. 50 gives 3 and 130 gives 6.
        int currentTurn = currentSpeed < -2 ? -1 :
                          currentSpeed >= -2 && currentSpeed <= 2 ? -2 :
                          currentSpeed < 20 ? 1 :
                          currentSpeed < 20 ? 1 :
                          currentSpeed < 40 ? 2 :
                          currentSpeed < 60 ? 3 :
                          currentSpeed < 80 ? 4 :
                          currentSpeed < 120 ? 5 :
                          6;
        // The blur focus filter found in Start is switched off on every frame.
        _cameraFocus.enabled = false;
        // Derby shows points and kills, challenge shows elapsed time, test drive shows speed, gear
        // and remaining time, online race shows lap time and lap as (CurrentLap + 1)/LapsCount
        // ("2/3" when CurrentLap is 1), and career, bomb and freeride show speed and gear.
        switch (Scores.Instance.GameMode) {
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
                _scoreText.text = CarDamageManager.Instance.Points.ToString();
                _killsText.text = CarDamageManager.Instance.DestroyedCars.ToString();
                break;
            case GameMode.Challenge:
                _derbiTimeText.text = TimeToText(_statisticsVariable.CurrentTime);
                break;
            case GameMode.Testdrive:
                // FloorToInt runs before Abs, so a reverse speed of -7.6 floors to -8 and shows
                // "8".
                _speedText.text = Mathf.Abs(Mathf.FloorToInt(currentTurn == -2 ? 0 : currentSpeed)).ToString();
                _turnText.text = currentTurn == -1 ? "R" : currentTurn == -2 ? "N" : currentTurn.ToString();
                // Counts down from the limit: TestDriveTime 60 and CurrentTime 45.3 show "0:14".
                _timeText.text = TimeToText(_statisticsVariable.TestDriveTime - _statisticsVariable.CurrentTime);
                ShowTestdriveMessage();
                break;
            case GameMode.OnlineRace:
                _derbiTimeText.text = TimeToText(CarDamageManager.Instance.CarStatisticManager.CurrentLapTime);
                _challengeTurn.text = (CarDamageManager.Instance.CarStatisticManager.CurrentLap + 1) + "/" + RaceManager.Instance.LapsCount;
                break;
            case GameMode.Career:
            case GameMode.OnlineBomb:
            case GameMode.Freeride:
                _speedText.text = Mathf.Abs(Mathf.FloorToInt(currentTurn == -2 ? 0 : currentSpeed)).ToString();
                _turnText.text = currentTurn == -1 ? "R" : currentTurn == -2 ? "N" : currentTurn.ToString();
                break;
        }

    }

    /// <summary>
    /// Fires once CurrentTime passes TestDriveTime: pauses the game and opens a yes/no dialog as a
    /// child of this object. No goes to the shop scene; Yes shows a rewarded ad whose result goes
    /// to ContinueTestDrive.
    /// </summary>
    private void ShowTestdriveMessage() {
        if(_messageShowed)
            return;
        if (_statisticsVariable.CurrentTime > _statisticsVariable.TestDriveTime) {
            _messageShowed = true;
            GameControllers.Instance.GameState = GameState.PAUSE;
            _endGameMessage = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            _endGameMessage.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("TestDrive Over Text"), string.Empty, ValueType.MONEY,0, false);
            _endGameMessage.NoAction += () => {
                GameControllers.Instance.GameState = GameState.SHOP;
                Scores.Instance.CurrentMap = "ShopScene";
                LoadScene();
                _endGameMessage.Close();
            };
            _endGameMessage.YesAction += () => {
                AdDisplayer.Instance.ShowRewardedAd("continue-testdrive", ContinueTestDrive);
            };
        }

        
    }

    /// <summary>
    /// A successful ad extends the limit by 30 s, so a limit of 60 becomes 90, and clearing
    /// _messageShowed lets the check fire again at 90; a failed ad goes to the shop exactly as
    /// choosing No does.
    /// </summary>
    private void ContinueTestDrive(bool success) {
        if (success) {
            _statisticsVariable.TestDriveTime += 30;
            _messageShowed = false;
            _endGameMessage.Close();
        }
        else {
            GameControllers.Instance.GameState = GameState.SHOP;
            Scores.Instance.CurrentMap = "ShopScene";
            LoadScene();
            _endGameMessage.Close();

        }
    }


    /// <summary>
    /// Formats minutes:seconds with seconds padded to two digits and fractions dropped: 125.7 gives
    /// "2:05" and 59.9 gives "0:59".
    /// </summary>
    private static string TimeToText(float seconds) {
        return (int)(seconds / 60) + ":" + ((int)seconds % 60 >= 10 ? string.Empty : "0") + (int)seconds % 60;
    }

    /// <summary>
    /// Skips the HUD update until a player CarDamageManager exists, because CheckOnEndGame reads it
    /// directly.
    /// </summary>
    private void LateUpdate() {
        if (!CarDamageManager.Instance) {
            return;
        }
        CheckOnEndGame();
    }

    /// <summary>
    /// Only a switch to Freeride has an effect here (showing refresh); Career, Derbi, Testdrive,
    /// OnlineDerbi and Challenge do nothing, and any other mode throws ArgumentOutOfRangeException.
    /// </summary>
    private void GameModeChanged(GameMode lastMode, GameMode newMode) {
        switch (newMode) {
            case GameMode.Career:
                break;
            case GameMode.Derbi:
                break;
            case GameMode.Testdrive:
                break;
            case GameMode.Freeride:
                _refreshButton.SetActive(true);
                break;
            case GameMode.OnlineDerbi:
                break;
            case GameMode.Challenge:
                break;
            default:
                throw new ArgumentOutOfRangeException("newMode", newMode, null);
        }
    }

    /// <summary>
    /// Going to the main menu first leaves the online room in online modes, then loads MenuScene;
    /// END_GAME needs nothing here.
    /// </summary>
    private void OnGameStateChanged(GameState newState, GameState lastState) {
        switch (newState) {
            case GameState.MAIN_MENU:
                switch (Scores.Instance.GameMode) {
                    case GameMode.OnlineDerbi:
                    case GameMode.OnlineRace:
                    case GameMode.OnlineBomb:
                        ConnectToRandomManager.LeaveRooms(false);
                        break;
                }
                Scores.Instance.CurrentMap = "MenuScene";
                LoadScene();
                break;
            case GameState.END_GAME:

                break;
            // Online modes keep time running while paused. Challenge freezes time and offers the
            // leaderboard instead of resume or next. Other modes freeze time and, outside Derbi,
            // replace resume with next when a next map exists and Cups reaches its StarsForOpen,
            // the same rule NextLevel checks.
            case GameState.PAUSE:
                switch (Scores.Instance.GameMode) {
                    case GameMode.OnlineDerbi:
                    case GameMode.OnlineRace:
                    case GameMode.OnlineBomb:
                        break;
                    case GameMode.Challenge:
                        Time.timeScale = 0;
                        _resumeButton.SetActive(false);
                        _nextButton.SetActive(false);
                        _showLeaderboardButton.SetActive(true);

                        break;
                    default:
                        Time.timeScale = 0;
                        if (Scores.Instance.GameMode != GameMode.Derbi && GetNextMapName() != "None" && Scores.Instance.Cups >= Scores.Instance.GetCurrentMap(GetNextMapName()).StarsForOpen) {
                            _resumeButton.SetActive(false);
                            _nextButton.SetActive(true);
                        }

                        break;
                }
                break;
            case GameState.GAMEPLAY:
                // Resuming restores the slow-motion scale if slow motion was on, instead of always
                // using 1.
                Time.timeScale =  _statisticsVariable.SlowMoModeActive ? 0.1f : 1f;
                break;
        }
        // The animator transition runs on every state change, including states with no case above.
        StartCoroutine(GameControllers.PlayAnim(newState, lastState, _animator));
    }

    public void LoadMainMenu() {
        GameControllers.Instance.GameState = GameState.MAIN_MENU;
    }

    public void Pause() {
        GameControllers.Instance.GameState = GameState.PAUSE;
    }

    /// <summary>
    /// In offline Derbi a destroyed car keeps the game from resuming.
    /// </summary>
    public void Gameplay() {
        if (CarDamageManager.Instance.Destroyed && Scores.Instance.GameMode == GameMode.Derbi) {
            return;
        }
        GameControllers.Instance.GameState = GameState.GAMEPLAY;
    }

    /// <summary>
    /// Does nothing unless the next map exists and is unlocked; otherwise switches to it in career
    /// mode, starts the next-career-level video ad and loads the scene.
    /// </summary>
    public void NextLevel() {
        var nextName = GetNextMapName();
        if (nextName == "None" || Scores.Instance.GetCurrentMap(nextName).StarsForOpen > Scores.Instance.Cups)
            return;

        Scores.Instance.CurrentMap = nextName;
        GameControllers.Instance.GameState = GameState.GAMEPLAY;
        Scores.Instance.GameMode = GameMode.Career;
        StartCoroutine(AdDisplayer.Instance.ShowVideoAds("next-career-level"));
        LoadScene();
    }

    /// <summary>
    /// Career map order; "Metro" is last, and it or any map not listed returns "None", which
    /// callers treat as having no next map.
    /// </summary>
    private static string GetNextMapName() {
        switch (Scores.Instance.CurrentMap) {
            case "Attraction":
                return "Tornado Zone";
            case "Tornado Zone":
                return "Highway To Hell";
            case "Highway To Hell":
                return "Invasion";
            case "Invasion":
                return "Tank Raid";
            case "Tank Raid":
                return "Time Loop";
            case "Time Loop":
                return "Deadly Rocks";
            case "Deadly Rocks":
                return "Metro";
            case "Metro":
                return "None";

            default:
                return "None";
        }
    }

    public void ToSettings() {
        GameControllers.Instance.GameState = GameState.SETTINGS_GAME;
    }

    public void PressCamera() {
        RespawnCar.Instance.ChangeCamera();
    }

    /// <summary>
    /// Freeride and Testdrive ignore the request, so their refresh button stays as Start set it.
    /// </summary>
    public void SetRefreshButton(bool enable) {
        if (Scores.Instance.GameMode == GameMode.Freeride || Scores.Instance.GameMode == GameMode.Testdrive) {
            return;
        }
        _refreshButton.SetActive(enable);
    }

    public void ShowLeaderBoard() {
        AchievementUnlocker.ShowLeaderBoard(Scores.Instance.CurrentMap.Replace(" ", string.Empty));
    }

    /// <summary>
    /// Back navigation: gameplay, settings and the box, credits and gold menus go to pause, pause
    /// returns to gameplay through Gameplay's derby check, and other states are ignored.
    /// </summary>
    public void ToLastState() {
        switch (GameControllers.Instance.GameState) {
            case GameState.SETTINGS_GAME:
            case GameState.GAMEPLAY:
                Pause();
                break;
            case GameState.PAUSE:
                Gameplay();
                break;
            case GameState.BOXES:
            case GameState.CREDITS_MENU:
            case GameState.GOLD_MENU:
                Pause();
                break;
        }
    }

    public void ShowDestroyButton(bool active) {
        // The tutorial advances only when the button goes from hidden to shown, so repeated calls
        // with true advance it once.
        if (active && !_destroyButton.activeSelf) {
            TutorialManager.StaticNextState();
        }
        _destroyButton.SetActive(active);
    }

    public void DestroyCar() {
        CarDamageManager.Instance.Hp = 0;
        _destroyButton.SetActive(false);
    }

    /// <summary>
    /// With full false only the car is reset: Freeride and Testdrive respawn it and count a repair,
    /// and other modes put it upright one unit higher through BackOutCar and then hide refresh.
    /// With full true the state becomes GAMEPLAY, then online modes leave their rooms while the
    /// others reload through LoadScene.
    /// </summary>
    public void RestartScene(bool full) {
        if (!full) {
            if (Scores.Instance.GameMode == GameMode.Freeride || Scores.Instance.GameMode == GameMode.Testdrive) {
                FindObjectOfType<RespawnCar>().Respawn(false);
                _statisticsVariable.CurrentRepaired++;
            }
            else {
                StartCoroutine(BackOutCar(CarDamageManager.Instance.gameObject, () => {
                    _refreshButton.SetActive(false);
                }));
            }
        }
        else {
            GameControllers.Instance.GameState = GameState.GAMEPLAY;
            switch (Scores.Instance.GameMode) {
                case GameMode.OnlineDerbi:
                case GameMode.OnlineRace:
                case GameMode.OnlineBomb:
                    ConnectToRandomManager.LeaveRooms(true);
                    break;
                default:
                    LoadScene();
                    break;
            }
        }
    }

    /// <summary>
    /// The car stays inactive while its rotation is reset to identity and it is raised one unit,
    /// with a wait of one frame's scaled duration before and after; the callback runs only after it
    /// is active again.
    /// </summary>
    public IEnumerator BackOutCar(GameObject currentCar, Action action) {
        ReverseCountText.gameObject.SetActive(false);
        currentCar.SetActive(false);
        yield return new WaitForSeconds(Time.deltaTime);
        currentCar.transform.rotation = Quaternion.identity;
        currentCar.transform.position += Vector3.up;
        yield return new WaitForSeconds(Time.deltaTime);
        currentCar.SetActive(true);
        action();
    }

    /// <summary>
    /// Time is frozen before the loading coroutine starts, so physics in the current scene stop
    /// during loading.
    /// </summary>
    public void LoadScene() {
        Time.timeScale = 0;
        StartCoroutine(GameControllers.Instance.LoadLoadScene());
    }

    public void AttachPlayerToHealth(CarDamageManager carDamageManager) {
        _healthController.SetPlayer(carDamageManager);
    }

    public void ShowDestroyMessage(string enemyName) {
        _challangeCompleteGameObject.SetActive(true);
        _challangeCompleteText.text = enemyName;
    }

    /// <summary>
    /// On disable, statistics are written through UpdateElements and every LightProbeGroup object
    /// in the scene is destroyed.
    /// </summary>
    private void OnDisable() {
        _statisticsVariable.UpdateElements();
        foreach (var group in FindObjectsOfType<LightProbeGroup>()) {
            Destroy(group.gameObject);
        }
    }

    /// <summary>
    /// Removes the three static handlers added in Awake, lets the player car tear down its
    /// components if it still exists, and clears Instance.
    /// </summary>
    private void OnDestroy() {
        GameControllers.GameStateChanged -= OnGameStateChanged;
        UpPanelManager.ToLastStateAction -= ToLastState;
        Scores.GameModeChanged -= GameModeChanged;
        if (CarDamageManager.Instance) {
            CarDamageManager.Instance.DestroyCarComponents();
        }
        Instance = null;
    }
}
