using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The counters of the race in progress (lives in race scenes). UpdateElements adds them to the
/// player's totals in Scores when the race ends.
/// </summary>
public class StatisticsVariable : MonoBehaviour
{
    public static StatisticsVariable Instance { get; private set; }

    private float _currentSpeed;

    #region Counters

    /// <summary>
    /// Speed in km/h; MaxSpeed follows its highest value.
    /// </summary>
    public float CurrentSpeed
    {
        get { return _currentSpeed; }
        set
        {
            _currentSpeed = value;
            MaxSpeed = Mathf.Max(MaxSpeed, value);
        }
    }

    public float MaxSpeed { get; private set; }
    public float CurrentTime;
    /// <summary>
    /// Kilometres driven.
    /// </summary>
    public float CurrentDistance;
    public int CurrentDestroyed;
    public int CurrentRepaired;
    /// <summary>
    /// Money earned in this race (the awards paid into Scores while it runs).
    /// </summary>
    public float CurrentMoney;
    public float FlyingTime;
    public float FlyingPerTime;
    public float MaxFlyingTime;
    public float StayInPlaceTime;
    public float StayInPlacePerTime;
    public float MaxStayInPlaceTime;
    public int ThrowedWheels;
    /// <summary>
    /// Wheels of the player's car (4 until it is there).
    /// </summary>
    public int MaxWheels = 4;
    public int PlayersNumber;
    public bool SlowMoModeActive;
    /// <summary>
    /// Seconds a test drive lasts (a rewarded video adds 30).
    /// </summary>
    public float TestDriveTime = 60f;

    #endregion

    private string _map;

    private void Awake()
    {
        Instance = this;
        _map = SceneManager.GetActiveScene().name;
        Scores.OnValueChanged += OnValueChanged;
    }

    private void Update()
    {
        if (CarDamageManager.Instance)
        {
            MaxWheels = CarDamageManager.Instance.WHEELdest.Length;
        }
    }

    private void OnValueChanged(ValueType valueType, int lastValue, int newValue)
    {
        if (valueType == ValueType.MONEY && newValue > lastValue)
        {
            CurrentMoney += newValue - lastValue;
        }
    }

    private void OnDestroy()
    {
        Scores.OnValueChanged -= OnValueChanged;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Adds this race's counters to the player's totals and counts the game played. The money was
    /// paid in as it was earned, so only the best money of one race is kept.
    /// </summary>
    public void UpdateElements()
    {
        if (Scores.Instance == null)
        {
            return;
        }
        Scores.Instance.GamesPlayed++;
        Scores.Instance.Distance += (int)CurrentDistance;
        Scores.Instance.Destroyed += CurrentDestroyed;
        Scores.Instance.Repaired += CurrentRepaired;
        Scores.Instance.Flying += (int)FlyingTime;
        Scores.Instance.Time += (int)CurrentTime;
        Scores.Instance.MaxAddedMoney = Mathf.Max(Scores.Instance.MaxAddedMoney, (int)CurrentMoney);
        // By now CurrentMap names the scene loading next, so the map is the one this race was on.
        // Storing its score saves everything at once (saves closer than 5 s apart are skipped).
        var map = Scores.Instance.GetCurrentMapScore(_map);
        map.GamesPlayed++;
        Scores.Instance.SetCurrentMapScore(map);
    }
}
