/*
 * Tracks per-car driving statistics every frame: standing still, being airborne, speeding and
 * flipping, plus drifting reported from outside through CheckOnDrift, and checkpoint and lap
 * progress. Update copies ground contact from the vehicle controller first, then runs the speed,
 * fly, in-place and flip checks, because they all read OnGround. For the local player, several
 * values are copied into StatisticsVariable, and drifts, flights and race places earn Points on
 * CarDamageManager. A car that stays still and off the ground for over five seconds is handed to
 * GameManager.BackOutCar.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarStatisticManager : MonoBehaviour {
    /// <summary>
    /// Velocity magnitude at or below which the car counts as staying in place.
    /// </summary>
    private const float MaxOffset = 1.5f;
    /// <summary>
    /// True while a BackOutCar coroutine is running, so a second one is not started; the
    /// coroutine's callback clears it.
    /// </summary>
    private bool _rolling;

    #region FlipCount
    /// <summary>
    /// Change of the X Euler angle since the last airborne frame, after wrap correction; the windup
    /// field adds these changes up while the car is in the air.
    /// </summary>
    private float _deltaRotationX;
    private float _currentRotationX;
    private float _windupRotationX;

    private float _deltaRotationZ;
    private float _currentRotationZ;
    private float _windupRotationZ;

    /// <summary>
    /// Running total of flips added by CheckOnFlip; nothing in this class resets it.
    /// </summary>
    public int FlipCarNumbers;
    #endregion

    private bool _stayInPlace;
    /// <summary>
    /// Acts only on a real change, so the refresh button is not set again on every frame that
    /// CheckOnInPlace assigns the same value. Outside the derby and online modes, the button shows
    /// while the car is stationary.
    /// </summary>
    public bool StayInPlace {
        get { return _stayInPlace; }
        set {
            if (_stayInPlace == value) {
                return;
            }
            _stayInPlace = value;
            switch (Scores.Instance.GameMode) {
                    case GameMode.Derbi:
                    case GameMode.OnlineDerbi:
                    case GameMode.OnlineRace:
                    case GameMode.OnlineBomb:
                    break;
                    default:
                    GameManager.Instance.SetRefreshButton(_stayInPlace);
                    break;
            }
            return;
        }
    }

    private bool _shaking;
    private MiddleMessageController _currentFlyMessage;
    private MiddleMessageController _currentDriftMessage;

    [HideInInspector]
    public bool Falling;

    [HideInInspector]
    public bool Fly;

    private bool _onGround;

    [HideInInspector]
    public bool OnGround {
        get { return _onGround; }
        set {
            if (_onGround == value) {
                return;
            }
            _onGround = value;
            switch (Scores.Instance.GameMode) {
                    case GameMode.Derbi:
                    case GameMode.OnlineDerbi:
                    case GameMode.OnlineRace:
                    case GameMode.OnlineBomb:
                    break;
                    default:
                    GameManager.Instance.SetRefreshButton(!_onGround);
                    break;
            }
            return;
        }
    }

    /// <summary>
    /// Seconds the car has been both stationary and off the ground; it drives the countdown and the
    /// back-out in Update.
    /// </summary>
    private float _turnOutTime;

    #region FloatingInInspector

    private bool _drifting;

    private float _driftingTime;

    private float _maxDriftingTime;

    private float _driftingDistance;

    private float _maxDriftingDistance;

    [HideInInspector]
    public float SpeedTime;

    private float _maxFlyingTime;

    private float _flyingTime;

    private float _flyingPerTime;

    private float _maxStayInPlaceTime;

    private float _stayInPlacePerTime;

    private float _stayInPlaceTime;
    #endregion

    private CarDamageManager _carDamageManager;

    /// <summary>
    /// Starting a drift only sets the flag. When a drift ends, the local player gains its whole
    /// seconds as points (2.7 s gives 2), the best time and distance are updated, and both counters
    /// are cleared for the next drift.
    /// </summary>
    private bool Drifting {
        get { return _drifting; }
        set {
            if (_drifting == value) {
                return;
            }
            if (_drifting) {
                if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                    _carDamageManager.Points += (int)_driftingTime;
                }
                if (_maxDriftingTime < _driftingTime) {
                    _maxDriftingTime = _driftingTime;
                }
                if (_maxDriftingDistance < _driftingDistance) {
                    _maxDriftingDistance = _driftingDistance;
                }
                _driftingDistance = 0;
                _driftingTime = 0;
            }
            _drifting = value;
        }
    }

    /// <summary>
    /// Like the setters below, this reads _carDamageManager, so it must not be assigned before
    /// Start has cached it. Only the local player's values reach StatisticsVariable.
    /// </summary>
    public float MaxFlyingTime {
        get { return _maxFlyingTime; }
        set {
            _maxFlyingTime = value;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                StatisticsVariable.Instance.MaxFlyingTime = value;
            }
        }
    }

    public float FlyingTime {
        get { return _flyingTime; }
        set {
            _flyingTime = value;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                StatisticsVariable.Instance.FlyingTime = value;
            }
        }
    }

    /// <summary>
    /// Holds the length of the current flight. After 1 s the local player gets one flying message,
    /// created once; later frames extend its DestroyTime and update the seconds shown. The reset to
    /// 0 on landing also passes through here but shows nothing.
    /// </summary>
    public float FlyingPerTime {
        get { return _flyingPerTime; }
        set {
            _flyingPerTime = value;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                if (_flyingPerTime > 1) {
                    if (!_currentFlyMessage) {
                        _currentFlyMessage = InGameMessages.ShowInfo(UserNetworkState.Flying, 1, false);
                    } else {
                        _currentFlyMessage.DestroyTime = 2;
                        _currentFlyMessage.SetText(string.Empty, 1, (int)_flyingPerTime);
                    }
                }
                StatisticsVariable.Instance.FlyingPerTime = value;
            }
        }
    }

    public float MaxStayInPlaceTime {
        get { return _maxStayInPlaceTime; }
        set {
            _maxStayInPlaceTime = value;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                StatisticsVariable.Instance.MaxStayInPlaceTime = value;
            }
        }
    }

    public float StayInPlacePerTime {
        get { return _stayInPlacePerTime; }
        set {
            _stayInPlacePerTime = value;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                StatisticsVariable.Instance.StayInPlacePerTime = value;
            }
        }
    }

    public float StayInPlaceTime {
        get { return _stayInPlaceTime; }
        set {
            _stayInPlaceTime = value;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                StatisticsVariable.Instance.StayInPlaceTime = value;
            }
        }
    }

    /// <summary>
    /// Starts at infinity so that the first completed lap always becomes the best.
    /// </summary>
    public float BestLapTime = float.PositiveInfinity;

    #region RaceStatistic
    public int CurrentPoint;

    public int CurrentLap;

    public float CurrentLapTime;
    #endregion

    void Start() {
        RaceManager.Cars.Add(this);
        _carDamageManager = GetComponent<CarDamageManager>();
    }

    void Update() {
        OnGround = _carDamageManager.VehicleController.OnGround;
        CheckOnSpeed();
        CheckOnFly();
        CheckOnInPlace();
        CheckOnFlip();
        // Only OnlineRace adds to the lap time here; the other modes do nothing.
        switch (Scores.Instance.GameMode) {
            case GameMode.Career:
                
                break;
            case GameMode.Derbi:
                
                break;
            case GameMode.OnlineDerbi:
                
                break;
            case GameMode.OnlineRace:
                CurrentLapTime += Time.deltaTime;
                break;
            case GameMode.OnlineBomb:
                
                break;
            case GameMode.Challenge:
                
                break;
            case GameMode.Testdrive:
                
                break;
            case GameMode.Freeride:
                
                break;
        }

        // Network-controlled cars still update their statistics above, but skip the stuck-car
        // recovery below.
        if ((_carDamageManager.ActiveCarType == ActiveCarType.NETWORK_PLAYER) || (_carDamageManager.ActiveCarType == ActiveCarType.NETWORK_AI)) {
            return;
        }
        if ((!_rolling) && (StayInPlace && !OnGround)) {
            _turnOutTime += Time.deltaTime;
            if (_turnOutTime > 5) {
                _rolling = true;
                _turnOutTime = 0;
                // The coroutine runs on GameManager, and its callback clears _rolling when the car
                // has been backed out.
                GameManager.Instance.StartCoroutine(GameManager.Instance.BackOutCar(gameObject, delegate() {
                    _rolling = false;
                }));
            } else if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER && _turnOutTime >= 1) {
                // Shows 3, 2, 1 over roughly seconds 1 to 5: at 1.0 s, (int)4 is clamped to 3; at
                // 2.5 s the value is 2; at 4.5 s, (int)0.5 is 0 and is clamped up to 1.
                int reverseCount = Mathf.Clamp((int)(5 - _turnOutTime), 1, 3);
                GameManager.Instance.ReverseCountText.gameObject.SetActive(true);
                GameManager.Instance.ReverseCountText.text = reverseCount.ToString();
            }
        } else {
            // Any other frame hides the human's countdown and restarts the stuck timer.
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                GameManager.Instance.ReverseCountText.gameObject.SetActive(false);
            }
            _turnOutTime = 0;
        }
    }

    /// <summary>
    /// Counts as a drift only when the caller reports one while the car is grounded and moving. Any
    /// other call ends the drift through the Drifting setter, which banks the drift.
    /// </summary>
    public void CheckOnDrift(bool drift) {
        if (drift && OnGround && !StayInPlace) {
            Drifting = true;
            _driftingTime += Time.deltaTime;
            if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                if (_driftingTime > 1) {
                    if (!_currentDriftMessage) {
                        _currentDriftMessage = InGameMessages.ShowInfo(UserNetworkState.Drift, 1, false);
                    } else {
                        _currentDriftMessage.DestroyTime = 2;
                        _currentDriftMessage.SetText(string.Empty, 1, (int)_driftingTime);
                    }
                }
                // Drift time grows for every car, but distance grows only for the local player, by
                // |speed| × seconds ÷ 3600 per frame.
                _driftingDistance += Time.deltaTime * Mathf.Abs(_carDamageManager.VehicleController.speed) / 3600;
            }
        } else {
            Drifting = false;
        }
    }

    private void CheckOnFlip() {
        if (OnGround) {
            return;
        }

        // The delta is the previous angle minus the current one. A jump of 300 or more is treated
        // as a wrap through 0/360: previous 350 and current 10 give 340, which is corrected to
        // -20.
        _deltaRotationX = _currentRotationX - transform.eulerAngles.x;
        _currentRotationX = transform.eulerAngles.x;
        if (_deltaRotationX >= 300) {
            _deltaRotationX -= 360;
        }
        if (_deltaRotationX <= -300) {
            _deltaRotationX += 360;
        }
        _windupRotationX += _deltaRotationX;
        // Whole turns in the windup, ignoring direction: a windup of -725 gives -2.01, so 2.
        int flipCountX = Mathf.Abs((int)(_windupRotationX / 360));


        _deltaRotationZ = _currentRotationZ - transform.eulerAngles.z;
        _currentRotationZ = transform.eulerAngles.z;
        if (_deltaRotationZ >= 300) {
            _deltaRotationZ -= 360;
        }
        if (_deltaRotationZ <= -300) {
            _deltaRotationZ += 360;
        }
        _windupRotationZ += _deltaRotationZ;
        int flipCountZ = Mathf.Abs((int)(_windupRotationZ / 360));

        // The integer halving means one full turn on a single axis adds nothing. Counted turns are
        // taken out of the windup totals, so they are not added again on the next airborne frame.
        FlipCarNumbers += (flipCountX + flipCountZ) / 2;
        // The windups are reduced only when at least two turns were counted. C# % keeps the sign,
        // so -725 becomes -5. A single turn on one axis is not reduced and keeps winding.
        if (flipCountX + flipCountZ >= 2) {
            _windupRotationX %= 360;
            _windupRotationZ %= 360;
        }
    }

    /// <summary>
    /// While airborne, a surface within 2 units below means the frame is not counted as flying, and
    /// Fly is left as it is. With no surface found at all, the frame counts as flying.
    /// </summary>
    void CheckOnFly() {
        if (!OnGround) {
            RaycastHit hit;

            if (Physics.Raycast(transform.position, Vector3.down, out hit)) {

                if (hit.distance <= 2) {
                    return;
                }

                if (!Fly) {
                    Fly = true;
                }

                FlyingPerTime += Time.deltaTime;
                FlyingTime += Time.deltaTime;
            } else {

                if (!Fly) {
                    Fly = true;
                }

                FlyingPerTime += Time.deltaTime;
                FlyingTime += Time.deltaTime;
            }

        } else {
            // On landing after a flight, the local player gains whole seconds as points if the
            // flight lasted over 1 s, the best flight is updated, and the flight timer is reset.
            if (Fly) {
                Fly = false;
                if (FlyingPerTime > 1 && _carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                    _carDamageManager.Points += (int)FlyingPerTime;
                }
                if (FlyingPerTime > MaxFlyingTime) {
                    MaxFlyingTime = FlyingPerTime;
                }
                FlyingPerTime = 0;
            }
        }
    }

    void CheckOnSpeed() {
        // Multiplying velocity by 3.6 converts m/s to km/h. SpeedTime measures unbroken time above
        // 50 km/h and drops to 0 on any slower frame.
        if (Mathf.Abs(_carDamageManager.Rigidbody.velocity.magnitude * 3.6f) > 50) {
            SpeedTime += Time.deltaTime;
        } else {
            SpeedTime = 0;
        }
    }

    /// <summary>
    /// While stationary, both the total and the current-stretch timers grow. On moving off, the
    /// stretch is compared with the best and then cleared.
    /// </summary>
    void CheckOnInPlace() {
        if (_carDamageManager.Rigidbody.velocity.magnitude <= MaxOffset) {
            StayInPlace = true;
            StayInPlaceTime += Time.deltaTime;
            StayInPlacePerTime += Time.deltaTime;
        } else {
            if (StayInPlace) {
                StayInPlace = false;
                if (StayInPlacePerTime > MaxStayInPlaceTime) {
                    MaxStayInPlaceTime = StayInPlacePerTime;
                }
                StayInPlacePerTime = 0;
            }
        }
    }

    public void NextCheckpoint() {
        // A lap ends when the checkpoint just reached is the last index. With 5 checkpoints,
        // CurrentPoint 4 wraps to 0 and CurrentLap goes up.
        if (CurrentPoint + 1 == RaceManager.Instance.GetCheckpointsCount()) {
            CurrentLap++;
            if (CurrentLapTime < BestLapTime) {
                BestLapTime = CurrentLapTime;
            }
            if (CurrentLap == RaceManager.Instance.LapsCount) {
                int myPlace = RaceManager.Instance.GetMyPlace();
                // Only the local player's finish ends play here. Other cars on their final lap
                // fall through and reset their point and lap time like any other lap.
                if (_carDamageManager.ActiveCarType == ActiveCarType.LOCAL_PLAYER) {
                    GetComponent<EVP.VehicleStandardInput>().enabled = false;
                    // On finishing, the local player loses input control and is made untouchable
                    // for all clients through the RPC; places 1 to 3 earn 50, 30 or 10 points
                    // before the dialog reads Points.
                    GetComponent<PhotonView>().RPC("Intouchable", PhotonTargets.All, true);
                    switch (myPlace) {
                        case 1:
                            _carDamageManager.Points += 50;
                            break;
                        case 2:
                            _carDamageManager.Points += 30;
                            break;
                        case 3:
                            _carDamageManager.Points += 10;
                            break;
                        default:
                            break;
                    }
                    var request = Resources.Load<GameObject>("Game Over Dialog Window");
                    GameOverDialogueWindow window = Instantiate(request, GameManager.Instance.transform).GetComponent<GameOverDialogueWindow>();
                    window.SetDialogueValue(myPlace, _carDamageManager.DestroyedCars, (int)StatisticsVariable.Instance.CurrentMoney, _carDamageManager.Points);
                    window.YesAction += delegate() {
                        GameManager.Instance.LoadMainMenu();
                    };

                    // Disabling the component stops Update, so no more statistics or lap time are
                    // gathered after the finish.
                    enabled = false;

                    return;
                }
            }

            CurrentPoint = 0;
            CurrentLapTime = 0;
        } else {
            CurrentPoint++;
        }
    }

    /// <summary>
    /// Only the local player is moved. The car is placed on the checkpoint at index CurrentPoint
    /// with its checkpoint's rotation, and both velocities are cleared so it starts from rest.
    /// </summary>
    public void MoveToLastCheckpoint() {
        if (_carDamageManager.ActiveCarType != ActiveCarType.LOCAL_PLAYER) {
            return;
        }
        Transform checkpoint = RaceManager.Instance.GetCheckpointByIndex(CurrentPoint);
        transform.position = checkpoint.position;
        _carDamageManager.Rigidbody.velocity = Vector3.zero;
        _carDamageManager.Rigidbody.angularVelocity = Vector3.zero;
        transform.rotation = checkpoint.rotation;
    }
}
