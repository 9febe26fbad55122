using UnityEngine;

/// <summary>
/// The counters of the race in progress (lives in race scenes). UpdateElements adds them to the
/// player's totals in Scores when the race ends.
/// </summary>
public class StatisticsVariable : MonoBehaviour
{
    public static StatisticsVariable Instance { get; private set; }

    private float _currentSpeed;

    #region Counters

    /// <summary>Speed in km/h; MaxSpeed follows its highest value.</summary>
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
    /// <summary>Kilometres driven.</summary>
    public float CurrentDistance;
    public int CurrentDestroyed;
    public int CurrentRepaired;
    /// <summary>Money earned in this race.</summary>
    public float CurrentMoney;
    public float FlyingTime;
    public float FlyingPerTime;
    public float MaxFlyingTime;
    public float StayInPlaceTime;
    public float StayInPlacePerTime;
    public float MaxStayInPlaceTime;
    public int ThrowedWheels;
    /// <summary>Wheels of the player's car.</summary>
    public int MaxWheels = 4;
    public int PlayersNumber;
    public bool SlowMoModeActive;
    /// <summary>Seconds a test drive lasts (a rewarded video adds 30).</summary>
    public float TestDriveTime = 60f;

    #endregion

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Adds this race's counters to the player's totals and counts the game played.</summary>
    public void UpdateElements()
    {
        if (Scores.Instance == null)
        {
            return;
        }
        var map = Scores.Instance.GetCurrentMapScore();
        map.GamesPlayed++;
        Scores.Instance.SetCurrentMapScore(map);
        Scores.Instance.GamesPlayed++;
        Scores.SetvalueByType(ValueType.DISTANCE, (int)CurrentDistance);
        Scores.SetvalueByType(ValueType.DESTROYED, CurrentDestroyed);
        Scores.SetvalueByType(ValueType.REPAIRED, CurrentRepaired);
        Scores.SetvalueByType(ValueType.FLYING, (int)FlyingTime);
        Scores.SetvalueByType(ValueType.TIME, (int)CurrentTime);
        Scores.SetvalueByType(ValueType.MONEY, (int)CurrentMoney);
    }
}
