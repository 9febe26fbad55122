/*
 * Keeps a ranked table of the cars in a match. Each CarDamageManager registered through
 * AddEnemyToTable gets an on-screen health circle and a leaderboard row. SortTable orders the cars
 * by Points, reorders the circles and announces a new leader. The component stays only in derby
 * and online modes, and in online modes it also shows a single disconnect dialog that returns to
 * the main menu. The leaderboard opens on pause, hides on resume, and can be opened for a
 * five-second countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyTableController : MonoBehaviour {
    public static EnemyTableController Instance;
    [SerializeField] private GameObject _targetsPanel;
    [SerializeField] private Transform _leaderBoard;
    [SerializeField] private Text _closeAfterText;
    [SerializeField] private GameObject _leaderPrefab;
    [SerializeField] private GameObject _waitingPanel;
    [SerializeField] private Text _currentPlayersText;
    [SerializeField] private RectTransform _openLeadersRectTransform;
    [SerializeField] private GameObject _enemyHealthPrefab;
    [SerializeField] private Transform _enemyHealthTransform;
    private bool _showedMessage;

    /// <summary>
    /// The list is static, so cars added before this controller exists are still recorded. Their
    /// circle and row are created when it wakes.
    /// </summary>
    private static List<CarDamageManager> _carsDamage = new List<CarDamageManager>();
    /// <summary>
    /// Holds the running countdown, or null when there is none. ShowLeaderboard uses it to choose
    /// between starting a countdown and cancelling one.
    /// </summary>
    private Coroutine _coroutine;

    private void Awake()
    {
        Instance = this;
        // Builds visuals for cars registered before this controller woke. Awake runs even in modes
        // that Start later rejects.
        _carsDamage.ForEach(AddHealthCircle);
    }

    private void Start()
    {
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                break;
            default:
                // Disabling the component keeps LateUpdate from running before Destroy takes
                // effect. Returning here skips the game-state subscription.
                enabled = false;
                Destroy(this);
                return;
        }
        _targetsPanel.SetActive(false);
        GameControllers.GameStateChanged += OnGameStateChanged;
        _leaderBoard.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pausing from gameplay opens the leaderboard and cancels any countdown. Resuming from pause
    /// hides it again.
    /// </summary>
    private void OnGameStateChanged(GameState newState, GameState lastState)
    {
        switch (newState)
        {
            case GameState.PAUSE:
                if (lastState == GameState.GAMEPLAY)
                {
                    CloseLeaders(false);
                }
                break;
            case GameState.GAMEPLAY:
                if (lastState == GameState.PAUSE)
                {
                    CloseLeaders(true);
                }
                break;
        }
    }

    public static void UpdateTable()
    {
        // Without an instance there is no UI to reorder, so the call does nothing.
        if (_carsDamage.Count == 0 || !Instance)
        {
            return;
        }
        Instance.SortTable();
    }

    private void LateUpdate()
    {
        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                break;
            default:
                return;
        }
        // _showedMessage limits the dialog to once per controller. While Photon is connected,
        // nothing happens.
        if (_showedMessage || PhotonNetwork.connected)
        {
            return;
        }
        _showedMessage = true;
        var dialog = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
        dialog.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("You Disconnected Text"), string.Empty, ValueType.MONEY, 0);
        // All three actions lead to the main menu, so any way of dismissing the dialog leaves the
        // match.
        dialog.CloseAction += () => { GameControllers.Instance.GameState = GameState.MAIN_MENU; };
        dialog.NoAction += () => { GameControllers.Instance.GameState = GameState.MAIN_MENU; };
        dialog.YesAction += () => { GameControllers.Instance.GameState = GameState.MAIN_MENU; };
    }

    public void ShowWaitingPanel(bool active)
    {
        _waitingPanel.SetActive(active);
    }

    public void SetCurrentPlayerText()
    {
        // Produces text such as "3/8": players in the room over its maximum.
        _currentPlayersText.text = PhotonNetwork.room.PlayerCount + "/" + PhotonNetwork.room.MaxPlayers;
    }

    public static void AddEnemyToTable(CarDamageManager carDamage)
    {
        // Duplicates are ignored. Without an instance the car is only recorded, and Awake creates
        // its visuals later.
        if (_carsDamage.Contains(carDamage))
        {
            return;
        }
        _carsDamage.Add(carDamage);
        if (!Instance)
        {
            return;
        }
        Instance.AddHealthCircle(carDamage);
        UpdateTable();
    }

    private void AddHealthCircle(CarDamageManager carDamage)
    {
        carDamage.HealthCircle = Instantiate(_enemyHealthPrefab, _enemyHealthTransform);
        carDamage.LeaderGameObject = Instantiate(_leaderPrefab, _leaderBoard);
        carDamage.HealthCircle.GetComponent<EnemyCircleController>().SetCarController(carDamage);
        carDamage.LeaderGameObject.GetComponent<LeaderManager>().SetCarController(carDamage);
    }

    public static void RemoveEnemyFromTable(CarDamageManager carDamage)
    {
        // Only drops the car from the list, so later sorts stop placing it.
        _carsDamage.Remove(carDamage);
    }

    /// <summary>
    /// An exchange sort into descending Points order: for each slot, any later car with more points
    /// is swapped in. Each circle's sibling index then becomes its rank. A car reaching index 0
    /// from a nonzero CurrentPlace triggers the leader message.
    /// </summary>
    public void SortTable()
    {
        int i;
        for (i = 0; i < _carsDamage.Count; i++)
        {
            for (var k = i + 1; k < _carsDamage.Count; k++)
            {
                if (_carsDamage[i].Points >= _carsDamage[k].Points) continue;
                var dump = _carsDamage[i];
                _carsDamage[i] = _carsDamage[k];
                _carsDamage[k] = dump;
            }
        }
        i = 0;
        foreach (var carDamage in _carsDamage)
        {
            var healthCircle = carDamage.HealthCircle.transform;
            healthCircle.SetSiblingIndex(i);
            if (carDamage.CurrentPlace != 0 && i == 0)
            {
                InGameMessages.ShowMessage(UserNetworkState.NowLeader, carDamage.CarCustomisationManager.UserName);
            }
            carDamage.CurrentPlace = i;
            i++;
        }
    }

    /// <summary>
    /// Works as a toggle. Pressed during a countdown, it cancels and hides the leaderboard;
    /// otherwise it starts a new countdown.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            CloseLeaders(true);
            return;
        }
        _coroutine = StartCoroutine(ShowLeaderboardCountdown());
    }

    private IEnumerator ShowLeaderboardCountdown()
    {
        // This first step runs before StartCoroutine returns, so _coroutine is still null here and
        // CloseLeaders cannot stop this countdown.
        CloseLeaders(false);
        var i = 5;
        while (i > 0)
        {
            // The "5" in the localized text is replaced by the remaining seconds, showing 5, 4, 3,
            // 2, 1 one second apart.
            _closeAfterText.text = LanguageManager.GetWordOfCurrentLanguage("Close After 5 Seconds").Replace("5", i.ToString());
            i--;
            yield return new WaitForSeconds(1);
        }
        CloseLeaders(true);
    }

    private void CloseLeaders(bool close)
    {
        // The argument means "hidden". True hides the leaderboard and shows messages. False opens
        // the leaderboard, flips the opener vertically and moves it from y -50 to -86. Every call
        // also cancels the countdown.
        InGameMessages.Instance.ShowMessages(close);
        _leaderBoard.gameObject.SetActive(!close);
        _openLeadersRectTransform.localScale = new Vector3(1, close ? 1 : -1, 1);
        _openLeadersRectTransform.anchoredPosition = new Vector2(41f, close ? -50f : -86f);
        if (_coroutine != null) StopCoroutine(_coroutine);
        _coroutine = null;
    }

    private void OnDestroy()
    {
        // Clearing Instance makes the static methods skip UI work once this controller is gone.
        Instance = null;
        GameControllers.GameStateChanged -= OnGameStateChanged;
    }
}
