/*
 * Tracks one car's health in a Unity and Photon game and turns its collisions into damage, points,
 * kill counts and the destroyed state. OnCollisionEnter and DamageInPoint scale the hit by game
 * mode, by whether another car was hit and by the wheels still attached, then lower Hp. The Hp
 * setter sets the health color, shows smoke or the destroy button, throws wheels in the
 * single-player modes, and at zero health picks a refresh dialog, network RPCs or DestroyCar
 * according to the game mode and the car's ActiveCarType. DestroyCar credits the last attacker,
 * throws the remaining wheels, removes components and, for the local player, fades the camera to
 * gray. Remote cars get health, inputs and pose through OnPhotonSerializeView, and FixedUpdate
 * eases them toward that pose.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using EVP;

/// <summary>
/// There is one per car; ActiveCarType (local or network, player or AI) decides which branches of
/// health, collision and nitro handling run on this client.
/// </summary>
public class CarDamageManager : Photon.PunBehaviour
{



    [Header("То что мнётся")]
    public DamageObject[] DamageObjects;

    /// <summary>
    /// Holds the priorities whose parts keep soft-body simulation; OnSettingsChanged rebuilds it
    /// each time it takes the soft-body path.
    /// </summary>
    private       DamagePriority[] _availables;
      [SerializeField] private GameObject _nitroPrefab;
      [SerializeField] private GameObject _smokeEffect;

    /// <summary>
    /// While true, OnCollisionEnter ignores every hit and the Hp setter only stores the value. It
    /// is set while the local player chooses whether to refresh, and by RestoreCar(false).
    /// </summary>
    bool _waitingOnDialogue = false;
    /// <summary>
    /// LateUpdate adds frame time here only for locally run AI in online derby; when it reaches
    /// _maxLifeTime the car is destroyed on the network.
    /// </summary>
    float _lifeTime;
    /// <summary>
    /// Awake draws this with the integer Random.Range, so the lifetime is a whole number of seconds
    /// from 180 to 599.
    /// </summary>
    float _maxLifeTime;
    private float _hp;
    private float _maxHp;
    [HideInInspector]
    public float CurrentNitroTime;
    private float _maxNitroTime;
    private bool _nitro;
     private const string CollidedTag = "Collided";
    private int _points;
    /// <summary>
    /// Counts wheels already detached; together with _maxWheels it sets the damage multiplier in
    /// OnCollisionEnter and picks the next health band for throwing a wheel.
    /// </summary>
    private int _throwedWheels;
    private int _maxWheels;
    public bool Destroyed;
    /// <summary>
    /// Called with the other object's tag on qualifying single-player collisions; the default does
    /// nothing, so the call needs no null check.
    /// </summary>
    public Action<string> ActionOnCollision = (a) =>
    {
        return;
    };
    [HideInInspector]
    public GameObject LastColliderObject;
    /// <summary>
    /// Sets how strongly speed shrinks the destroy collider in Update: 0 gives no shrink, 5 the
    /// strongest, and -1 skips the scaling completely.
    /// </summary>
    private int  _colliderIndex;
    public int CurrentPlace = 10;
    /// <summary>
    /// The last car whose hit damaged this one; it is credited with the kill when this car's health
    /// runs out.
    /// </summary>
    private CarDamageManager _lastCarCollided;
    bool _shaking = false;

    private EVP.VehicleDamage _vehicledamage;
    public ActiveCarType ActiveCarType;
    /// <summary>
    /// Base nitro force. Start scales it by mass divided by 5000, so a car of 1500 kg pushes with
    /// 50000 × 0.3 = 15000.
    /// </summary>
    private float _thrust = 50000f;


    #region Destroy effect

    private CameraFilterPack_Color_GrayScale _destroyScale;
    private SpriteRenderer _sriteRenderer;
    /// <summary>
    /// Kills credited to this car. The DestroyedCars setter raises it with scoring, while the
    /// online derby AI path raises it directly without scoring.
    /// </summary>
    private int _destroyedCars;
    private bool _disableTruss = true;
    private float _needOnCollisionTime = -3f;

    #endregion


    [HideInInspector]
    public Rigidbody Rigidbody;
    [HideInInspector]
    public VehicleController VehicleController;
    [HideInInspector]
    public CarStatisticManager CarStatisticManager;
    [HideInInspector]
    public CarCustomisationManager CarCustomisationManager;
    [HideInInspector] public GameObject HealthCircle;
    [HideInInspector] public GameObject LeaderGameObject;

    /// <summary>
    /// ShowMessage reads kills and points from this static reference, not from the car that calls
    /// it.
    /// </summary>
    public static CarDamageManager Instance;

    public float Hp
    {
        get { return _hp;}
        // Every change of health goes through here: collisions, DamageInPoint, RestoreCar and the
        // network stream.
        set
        {
            _hp = value;
            // The value is stored even on this early return, so Hp stays current while the car is
            // destroyed or waiting on the dialog.
            if (Destroyed || _waitingOnDialogue) return;
            var percent = Hp/MaxHp;
		    // Maps the health fraction to a color: with 5 colors and 50% health the index is 2 and
		    // color 1 is used; full health gives index 5 and the last color; zero or negative
		    // health clamps to color 0.
		    var index = (int) (HealthController.HealthColors.Length * percent);
		    HealthColor = HealthController.HealthColors[Mathf.Clamp(index - 1, 0, HealthController.HealthColors.Length - 1)];
            if (Hp <= 0)
            {
                // At zero health the result depends on the game mode first and the car type
                // second.
                switch (Scores.Instance.GameMode)
                {

                    case GameMode.OnlineDerbi:
                        switch (ActiveCarType)
                        {
                            // Network copies take no action here; the client that owns the car
                            // handles its destruction and sends the result by RPC.
                            case ActiveCarType.NETWORK_AI:
                            case ActiveCarType.NETWORK_PLAYER:
                                break;
                            // An AI run on this client in online derby is put into waiting on all
                            // clients, its killer is credited and announced, and it refreshes by
                            // itself after 15 seconds.
                            case ActiveCarType.LOCAL_AI:
                                if (photonView)
                                {
                                    photonView.RPC("WaitingRefreshCar", PhotonTargets.All);
                                    var carName = string.Empty;
                                    if (_lastCarCollided)
                                    {
                                        carName = _lastCarCollided.CarCustomisationManager.UserName;
                                        if (_lastCarCollided.ActiveCarType == ActiveCarType.NETWORK_PLAYER || _lastCarCollided.ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                                        {
                                            // Sent only to the owner of the killing car, so
                                            // YouDestroyMessage raises DestroyedCars there, where
                                            // that car is local and the kill is scored.
                                            _lastCarCollided.photonView.RPC("YouDestroyMessage", _lastCarCollided.photonView.owner);
                                        }
                                        else
                                        {
                                            // An AI killer is credited through the field, which
                                            // skips the scoring in the DestroyedCars setter.
                                            _lastCarCollided._destroyedCars++;
                                        }

                                    }
                                    photonView.RPC("DestroyCarMessage", PhotonTargets.All,
                                        CarCustomisationManager.UserName, carName);
                                    StartCoroutine(RefreshByTime(15f));
                                }
                                break;
                            case ActiveCarType.LOCAL_PLAYER:

                                // Set first, so further hits and health updates are ignored while
                                // the refresh dialog is open.
                                _waitingOnDialogue = true;
                                photonView.RPC("WaitingRefreshCar", PhotonTargets.All);
                                var carName2 = string.Empty;
                                if (_lastCarCollided)
                                {
                                    carName2 = _lastCarCollided.CarCustomisationManager.UserName;
                                    if (_lastCarCollided.ActiveCarType == ActiveCarType.NETWORK_PLAYER || _lastCarCollided.ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                                    {
                                        _lastCarCollided.photonView.RPC("YouDestroyMessage", _lastCarCollided.photonView.owner);
                                    }
                                }
                                photonView.RPC("DestroyCarMessage", PhotonTargets.All,
                                    CarCustomisationManager.UserName, carName2);
                                var endGameMessage =
                                    Instantiate(Resources.Load<GameObject>(
                                        "Online Refresh Dialog Window"),
                                        GameManager.Instance.transform).GetComponent<OnlineRefreshDialogueWindow>
                                        ();
                                 endGameMessage.SetMode(DialogueMode.APPLY_CANCEL,  LanguageManager.GetWordOfCurrentLanguage("Your Destroyed Text"),string.Empty,  ValueType.MONEY,   0,true);
                                // The warning about leaving appears only below 5 kills; "%" is
                                // replaced by the kills still missing, so with 3 kills it reads 2.
                                endGameMessage.IfYouLeaveTextGameObject.SetActive(_destroyedCars < 5);
                                endGameMessage.IfYouLeaveTextGameObject.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.GetWordOfCurrentLanguage("If You Leave Now Text").Replace("%",
                                    (5-_destroyedCars).ToString());
                                // Giving up destroys the car for good, clears the waiting flag,
                                // and runs an ad before the dialog is removed.
                                endGameMessage.CloseAction += () =>
                                {
                                    DestroyCar(false);
                                        _waitingOnDialogue = false;
                                    StartCoroutine(AdDisplayer.Instance.ShowVideoAds("not_refresh", 1f));
                                    Destroy(endGameMessage.gameObject);
                                };
                                // Continuing costs 5 gold; with less gold the press does nothing
                                // and the dialog stays open.
                                endGameMessage.YesAction += () =>
                                {
                                    if(Scores.Instance.Gold < 5) return;
                                        Scores.Instance.Gold -= 5;
                                    
                                    ContinueGame(true);
                                    Destroy(endGameMessage.gameObject);
                                };
                                // The rewarded ad passes its outcome to ContinueGame, which
                                // refreshes on success and destroys the car on failure.
                                endGameMessage.NoAction += () => {
                                     AdDisplayer.Instance.ShowRewardedAd("online-refresh", ContinueGame);};
                                break;
                        }

                        break;
                    case GameMode.OnlineRace:
                    case GameMode.OnlineBomb:
                        // Only the local player gets the game over dialog, with place -1; every
                        // car type is then destroyed below.
                        if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                        {
                            var carName = string.Empty;
                            if (_lastCarCollided)
                            {
                                carName = _lastCarCollided.CarCustomisationManager.UserName;
                                _lastCarCollided.photonView.RPC("YouDestroyMessage", _lastCarCollided.photonView.owner);
                            }
                            photonView.RPC("DestroyCarMessage", PhotonTargets.All,
                                CarCustomisationManager.UserName, carName);
                             GameOverDialogueWindow endGameMessage =
                                Instantiate(Resources.Load<GameObject>(
                                "Game Over Dialog Window"),
                                GameManager.Instance.transform).GetComponent<GameOverDialogueWindow>();  
                          endGameMessage.SetDialogueValue( -1,  DestroyedCars,  (int)StatisticsVariable.Instance.CurrentMoney,  Points);

                            endGameMessage.YesAction +=
                                () =>
                                {
                                    GameManager.Instance.LoadMainMenu();
                                };
                        }
                        DestroyCar(false);
                        break;
                    default:
                        DestroyCar(false);
                        break;
                }
            }
            else
            {
                // Below 22% health the local player gets the destroy button; because this is an
                // else-if, the smoke check is skipped for that car in this case.
                if (ActiveCarType == ActiveCarType.LOCAL_PLAYER && Hp < 0.22f*MaxHp)
                {
                    GameManager.Instance.ShowDestroyButton(true);
                }
                else if (Hp < 0.4f*MaxHp && Settings.Instance.Smoke && !_smokeEffect.activeSelf)
                {
                    // Smoke starts once between 40% health and zero if the Smoke setting is on;
                    // only RestoreCar turns it off again.
                    _smokeEffect.SetActive(true);
                }
            }
            switch (Scores.Instance.GameMode)
            {
                case GameMode.Career:
                case GameMode.Challenge:
                case GameMode.Testdrive:
                case GameMode.Freeride:
                    // With MaxHp 100 the bands are 20 to 25, about 16.7 to 20, and about 14.3 to
                    // 16.7 for the first, second and third wheel. Each call throws at most one
                    // wheel, so a hit that jumps past a whole band skips that wheel.
                    if ((Hp > MaxHp / 5f && Hp < MaxHp /4f && _throwedWheels == 0) ||
                        (Hp > MaxHp / 6f && Hp < MaxHp / 5f && _throwedWheels == 1) ||
                        (Hp > MaxHp / 7f && Hp < MaxHp / 6f && _throwedWheels == 2))
                    {
                        _throwedWheels++;
                        DestroyWheel();
                    }
                    break;
                case GameMode.Derbi:
                case GameMode.OnlineDerbi:
                case GameMode.OnlineRace:
                case GameMode.OnlineBomb:
                    break;
            }

        }
    }

    /// <summary>
    /// Refreshes a waiting car after a delay: online derby sends RefreshCar to every client and
    /// backs the car out, race and bomb do nothing, other modes refresh only here.
    /// </summary>
    private IEnumerator RefreshByTime(float time)
    {
        yield return new WaitForSeconds(time);
        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
                    photonView.RPC("RefreshCar", PhotonTargets.All,
                        CarCustomisationManager.UserName);
                    GameManager.Instance.StartCoroutine(GameManager.Instance.BackOutCar(gameObject, () => {}));
                break;
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                break;
            default:
                RefreshCar(CarCustomisationManager.UserName);
                break;
        }
    }

    

    public float MaxHp
    {
        get { return _maxHp; }
        // Resets current health straight to the new maximum through the field, which skips the
        // color, smoke and death logic of the Hp setter.
        set
        {
            _maxHp = value;
            _hp = _maxHp;
        }
    }


    /// <summary>
    /// Callback for the refresh dialog and the rewarded ad; success is false when the ad did not
    /// finish.
    /// </summary>
    private void ContinueGame(bool success)
    {
        // Failure has the same result as giving up in the dialog, and also closes the current
        // dialog.
        if (!success)
        {
            DestroyCar(false);
            _waitingOnDialogue = false;
            BaseDialogueWindow.DestroyCurrentDialogue();
            return;
        }
        BaseDialogueWindow.DestroyCurrentDialogue();
        GameManager.Instance.ShowDestroyButton(false);
        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
                
                    photonView.RPC("RefreshCar", PhotonTargets.All,
                        CarCustomisationManager.UserName);
                GameManager.Instance.StartCoroutine(GameManager.Instance.BackOutCar(gameObject, () => {}));
                GameManager.Instance.ReverseCountText.gameObject.SetActive(false);
                // The refreshed car is untouchable for a countdown so it is not hit again at once.
                IntouchableCar();
                break;
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                break;
            default:
                RefreshCar(CarCustomisationManager.UserName);
                break;
        }
    }

    /// <summary>
    /// true brings a waiting car back at full health with control, statistics and damage repaired;
    /// false freezes it, colors its marker black and tags it "Finish".
    /// </summary>
    private void RestoreCar(bool restore)
    {
        if (restore)
        {
            tag = "Player";
            VehicleController.enabled = true;

            CarStatisticManager.enabled = true;

            // Cleared before Hp is set so the setter updates the color instead of returning early.
            _waitingOnDialogue = false;
            Hp = MaxHp;
            _smokeEffect.SetActive(false);
            _vehicledamage.Repair();
        }
        else
        {
            _waitingOnDialogue = true;
            CarStatisticManager.enabled = false;
            VehicleController.enabled = false;
            HealthColor = Color.black;
            tag = "Finish";
        }
    }
    /// <summary>
    /// Switches this car to the untouchable layer here and through RPC on other clients; the
    /// countdown callback switches both back when it ends.
    /// </summary>
    private void IntouchableCar()
    {
        Intouchable(true);
        photonView.RPC("Intouchable", PhotonTargets.Others, true);
        InGameMessages.Instance.StartCoroutine(InGameMessages.Instance.CountDownMessage(() =>
        {
            Intouchable(false);
            photonView.RPC("Intouchable", PhotonTargets.Others, false);
        }));
    }

    /// <summary>
    /// Setting the maximum also fills the tank.
    /// </summary>
    public float MaxNitroTime
    {
        get { return _maxNitroTime; }
        set
        {
            _maxNitroTime = value;
            CurrentNitroTime = _maxNitroTime;
        }
    }

    /// <summary>
    /// Shows or hides the nitro effect; FixedUpdate pushes the car while this is true and Update
    /// turns it off when the tank is empty.
    /// </summary>
    public bool Nitro
    {
        get { return _nitro; }
        set
        {
            _nitro = value;
            _nitroPrefab.SetActive(value);
        }
    }

    /// <summary>
    /// Equal values return before the table update. For the local player only gains go to Scores:
    /// 10 to 13 adds 3, while a drop adds nothing.
    /// </summary>
    public int Points
    {
        get { return _points; }
        set
        {
            if(_points == value)return;
            if (ActiveCarType == ActiveCarType.LOCAL_PLAYER && value - _points > 0)
            {
                Scores.Instance.Points += value - _points;
            }
            _points = value;
            EnemyTableController.UpdateTable();
        }
    }

    public float Thrust
    {
        get
        {
            return _thrust;
        }
        set
        {
            _thrust = value;
        }
    }

    /// <summary>
    /// For the local player the first kill (0 to 1) adds 50 points and a message, any other change
    /// adds 30. The bonus goes to the field, so Scores.Points and the table are not updated for it.
    /// </summary>
    public int DestroyedCars
    {
        get
        {
            return _destroyedCars;
        }
        set
        {
            if(_destroyedCars == value)return;
           if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
           {
               if (_destroyedCars == 0 && value == 1)
               {
                   _points += 50;
                   InGameMessages.ShowInfo(UserNetworkState.FirstKill, -1);
               }
               else
               {
                   _points += 30;
               }
               // Scores.EnemyDestroyed gets nothing for kills 1 to 4, gets 5 when the fifth kill
               // arrives, then 1 for each later kill.
               if (value > 5)
               {
                   Scores.Instance.EnemyDestroyed++;
               }
               else if (value == 5)
               {
                   Scores.Instance.EnemyDestroyed += 5;
               }

           }
            _destroyedCars = value;
        }
    }

    /// <summary>
    /// Caches components, adds the statistics component, and seeds the network target pose with the
    /// current pose so a remote car is not pulled toward the origin before its first update.
    /// </summary>
    private void Awake()
    {
        _vehicledamage = GetComponent<VehicleDamage>();
        Rigidbody = GetComponent<Rigidbody>();
        VehicleController = GetComponent<VehicleController>();
        CarCustomisationManager = GetComponent<CarCustomisationManager>();
        CarStatisticManager = gameObject.AddComponent<CarStatisticManager>();
        _nitroPrefab.SetActive(false);
        _correctPlayerPos = transform.position;
        _correctPlayerRot = transform.rotation;
        _currentVelocity = Rigidbody.velocity;   
		_maxLifeTime = Random.Range(180, 600);
	    if (transform.Find("Triggers"))
	    {
		    transform.Find("Triggers").gameObject.SetActive(true);

		}
        // Stores start poses before any deformation happens.
        foreach (var o in DamageObjects)
        {
            o.StartPosition = o.Object.transform.localPosition;
            o.StartRotation = o.Object.transform.localRotation;
        }
        // The local player in online derby starts untouchable, just as after a refresh.
        if (Scores.Instance.GameMode == GameMode.OnlineDerbi && ActiveCarType == ActiveCarType.LOCAL_PLAYER)
        {
            IntouchableCar();
        }
	    // Soft bodies start off; OnSettingsChanged, called from Start, decides later whether to
	    // turn them on.
	    EnableTx(false, true);
	}

	private void Start()
    {
        // Must run before nitro is used; see _thrust for a worked number.
        _thrust *= Rigidbody.mass/5000f;
        _maxWheels = WHEELdest.Length;
         SettingsManager.SettingsChanged += OnSettingsChanged;
        // Applies the settings once after 0.2 seconds; the subscription above covers later
        // changes.
        Invoke("OnSettingsChanged", 0.2f);
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                switch (Scores.Instance.CurrentMap)
                {
                    case "Attraction":
                    case "Tornado Zone":
                    case "Metro":
                        _colliderIndex = 1;
                        break;
                    case "Deadly Rocks":
                        _colliderIndex = 5;
                        break;
                    case "Highway To Hell":
                        _colliderIndex = 5;
                        break;
                    case "Invasion":
                    case "Time Loop":
                        _colliderIndex = 1;
                        break;
                    case "Tank Raid":
                            // On this map the destroy collider is turned off and -1 stops Update
                            // from rescaling it.
                            _colliderIndex = -1;
                            _destroyCollider.GetComponent<Collider>().enabled = false;
                        break;
                    case "Derbi 1":
                    case "Derbi 2":
                    case "Derbi 3":
                        _colliderIndex = 0;
                        break;
                    default:
                        _colliderIndex = 1;
                        break;
                }
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                _colliderIndex = 0;
                break;
        }
        // Other cars get a marker arrow 4 units up and lose keyboard input; the local player gets
        // the grayscale camera filter, disabled until destruction, and loses CameraAct.
        if (ActiveCarType != ActiveCarType.LOCAL_PLAYER)
        {
            _arrow = Instantiate(InGamePrefabs.Instance.CarArrowPrefab, transform);
            _arrow.transform.position += new Vector3(0, 4, 0);
            Destroy(GetComponent<VehicleStandardInput>());
        }
        else
	    {
		    _destroyScale = Camera.main.GetComponent<CameraFilterPack_Color_GrayScale>();
		    _destroyScale.enabled = false;
		    GameManager.Instance.ShowDestroyButton(false);
		    Destroy(GetComponent<CameraAct>());
	    }

        // Starts with the last color, the one for full health.
        HealthColor = HealthController.HealthColors[HealthController.HealthColors.Length - 1];
        if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
        {
            GameManager.Instance.AttachPlayerToHealth(this);
        }
        // The minimap marker sits 10 units above the car; FixedUpdate colors it and turns it with
        // the car.
        _sriteRenderer = Instantiate(InGamePrefabs.Instance.MiniMapArrowPrefab, transform)
        .GetComponent<SpriteRenderer>();
        _sriteRenderer.transform.localPosition = new Vector3(0, 10, 0);
        if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
        {
            _sriteRenderer.transform.localScale *= 1.4f;
        }
    }

    /// <summary>
    /// Only acts when first is true: it then switches every soft body, constraint and the root
    /// rigid body; without first the call has no effect.
    /// </summary>
    public void EnableTx(bool yes, bool first = false)
    {
        if (Destroyed) return;
        if (first)
        {
            foreach (TxSoftBody sb in GetComponentsInChildren<TxSoftBody>())
			{
			    sb.enabled = yes;
			}
			foreach (TxConstraint cns in GetComponentsInChildren<TxConstraint>())
			{
                cns.enabled = yes;
            }
		    GetComponent<TxRigidBody>().enabled = yes;
        }
    }

    /// <summary>
    /// Chooses between the simple VehicleDamage model and soft-body parts; Start and every settings
    /// change call it.
    /// </summary>
    void OnSettingsChanged()
    {
        if (Settings.Instance == null)
            return;
        if (Settings.Instance.Effects)
	    {
		    // With Effects on, the child "Lens" is hidden; with Effects off it is left as it is.
		    transform.Find("Lens").gameObject.SetActive(false);
		}
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                // Single-player modes follow the physics setting; multiplayer modes always use the
                // simple model.
                _disableTruss =  !Settings.Instance.PhysicsCareerEnabled;
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                _disableTruss = true;
                break;
        }

        if (_disableTruss)
        {
            _vehicledamage.enabled = true;
            EnableTx(false, true);
            _vehicledamage.CheckOnMeshes();
            return;
        }
        _vehicledamage.enabled = false;
        // Defaults to High only; a High setting enables parts of all three priorities, Medium the
        // High and Medium parts, Low only the High parts.
        _availables = new[] { DamagePriority.High };
        if (Settings.Instance != null)
            switch (Settings.Instance.DamagePriority)
            {
                case DamagePriority.High:
                    _availables = new[] { DamagePriority.High, DamagePriority.Medium, DamagePriority.Low };
                    break;

                case DamagePriority.Medium:
                    _availables = new[] { DamagePriority.High, DamagePriority.Medium };
                    break;

                case DamagePriority.Low:
                    _availables = new[] { DamagePriority.High };
                    break;
            }

        foreach (var o in DamageObjects)
        {
            bool available = _availables.Contains(o.DamagePriority);

            if (o.Object.GetComponent<TxSoftBody>())
                o.Object.GetComponent<TxSoftBody>().enabled = available;

            TxConstraint[] constraints = o.Object.GetComponents<TxConstraint>();

            foreach (TxConstraint constraint in constraints)
                constraint.enabled = available;
        }
        // The root rigid body is switched on in every case on the soft-body path.
        GetComponent<TxRigidBody>().enabled = true;
    }

    [SerializeField] private GameObject _destroyCollider;
    private GameObject _arrow;
    private bool _txEnabledState;
    private float _onCollisionTime;
    private void LateUpdate()
    {
        // Only online derby has work here: a lifetime limit for AI run on this client.
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                break;
            case GameMode.Derbi:
                break;
            case GameMode.OnlineDerbi:
                if (photonView && ActiveCarType == ActiveCarType.LOCAL_AI)
                {
                    _lifeTime += Time.deltaTime;
                    if (_lifeTime >= _maxLifeTime)
                    {
                        // Removes the car on every client, which runs OnDestroy on each of them.
                        PhotonNetwork.Destroy(gameObject);
                    }
                }
                break;
            case GameMode.OnlineRace:
                break;
            case GameMode.OnlineBomb:
                break;
        }
    }


    public float _coll;
    public Transform poine;
    public GameObject[] WHEELdest;
    public Transform[] wheel_point;
    public Color HealthColor;

    public void Update()
    {
        if (_colliderIndex != -1)
        {
            if (Rigidbody.velocity.magnitude > 10)
            {
                // Shrinks the destroy collider with speed above 10: at speed 30 with index 1 the
                // scale is 1 - 20/100 × 1 = 0.8; with index 5 it is 0 and is clamped to 0.5. Below
                // speed 10 the last scale stays.
                _coll = 1 - (Rigidbody.velocity.magnitude - 10) / 100 * _colliderIndex; 
                _destroyCollider.transform.localScale = new Vector3(Mathf.Clamp(_coll, 0.5f, 1f),Mathf.Clamp(_coll, 0.5f, 1f),Mathf.Clamp(_coll, 0.5f, 1f));
            }
        }
        switch (ActiveCarType)
        {
            // Remote players stop here; their nitro state arrives through the stream. Remote AI
            // still runs the nitro timer below.
            case ActiveCarType.NETWORK_PLAYER:
                return;
            case ActiveCarType.LOCAL_PLAYER:
                StatisticsVariable.Instance.CurrentSpeed = VehicleController.speed*3.6f;
                break;
            case ActiveCarType.LOCAL_AI:
                break;
            case ActiveCarType.NETWORK_AI:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // With nitro off the tank refills at a third of real time; with nitro on it drains in real
        // time, and at zero or below nitro switches off.
        if (!Nitro && CurrentNitroTime < MaxNitroTime)
        {
            CurrentNitroTime += Time.deltaTime/3f;
        }
        else if (Nitro)
        {
            if (CurrentNitroTime > 0)
            {
                CurrentNitroTime -= Time.deltaTime;
            }
            else
            {
                Nitro = false;
            }
        }

    }

    /// <summary>
    /// One push of ten times the nitro thrust in the car's forward direction, in the default force
    /// mode.
    /// </summary>
    public void SpeedUp()
    {
        Rigidbody.AddForce(10f*transform.forward*_thrust);
    }
    private void DestroyCar(bool onDestroy = false) {
        EnemyTableController.UpdateTable();
        // The tag is set before the guard, so even a repeated or skipped call marks the car
        // "Finish".
        tag = "Finish";
        // The call from OnDestroy returns here for every car type except network players, so only
        // their removal runs the destruction path.
        if (Destroyed || onDestroy && (ActiveCarType == ActiveCarType.LOCAL_PLAYER || ActiveCarType == ActiveCarType.LOCAL_AI || ActiveCarType == ActiveCarType.NETWORK_AI))
            return;
        Destroyed = true;
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
                break;
            case GameMode.Derbi:
                // In offline derby, kills in the first 5 seconds of the round are not counted, but
                // the car is out all the same.
                if (_lastCarCollided && StatisticsVariable.Instance.CurrentTime > 5)
                {
                    InGameMessages.ShowMessage(UserNetworkState.Destroy, CarCustomisationManager.UserName, _lastCarCollided.CarCustomisationManager.UserName);
                    _lastCarCollided.DestroyedCars++;
                }
                // An AI loss that leaves 1 car gives the player the victory reward. A player loss
                // shows place = remaining + 1, so 4 left gives place 5, and more than 2 left
                // unlocks the not-champion achievement.
                StatisticsVariable.Instance.PlayersNumber--;
                if (ActiveCarType != ActiveCarType.LOCAL_PLAYER)
                {
                    if (StatisticsVariable.Instance.PlayersNumber == 1)
                    {
                        StartCoroutine(AdDisplayer.Instance.ShowInterstitial("derbi-victory"));
                        Scores.Instance.Money += 500;
                        StartCoroutine(ShowMessage(1));
                        AchievementUnlocker.Instance.UnlockAchievement(AchievementType.CHAMPION);
                    }
                }
                else if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                {
                    StartCoroutine(AdDisplayer.Instance.ShowInterstitial("derbi-defeat"));
                    if (StatisticsVariable.Instance.PlayersNumber > 2)
                    {
                        AchievementUnlocker.Instance.UnlockAchievement(AchievementType.NOT_CHAMPION);
                    }
                    StartCoroutine(ShowMessage(StatisticsVariable.Instance.PlayersNumber + 1));
                }
                break;
            case GameMode.OnlineDerbi:

                if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                {
                    StartCoroutine(ShowMessage(-1));
                    Scores.Instance.SelfDestroyed += 1;
                }
                break;
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                {
                    Scores.Instance.SelfDestroyed += 1;
                }
                break;
            case GameMode.Challenge:
                StartCoroutine(AdDisplayer.Instance.ShowInterstitial("derbi-defeat"));
                break;
            case GameMode.Testdrive:
                break;
            case GameMode.Freeride:
                break;
        }
        if (Settings.Instance.Smoke && InGamePrefabs.Instance)
            Instantiate(InGamePrefabs.Instance.ExplosionPrefab, transform.position, Quaternion.identity);

        // Throws every wheel still attached; isDestroy keeps the wheel colliders, and since
        // Destroyed is already true the thrown-wheel statistic is set directly for the local
        // player.
        var difThrowedWheel = _maxWheels - _throwedWheels;
        if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
        {
            StatisticsVariable.Instance.ThrowedWheels = StatisticsVariable.Instance.MaxWheels;
        }
        for (int i = 0; i < difThrowedWheel; i++)
        {
            _throwedWheels++;
            DestroyWheel(true);
        }
        

        // Other cars stop after removing components; the sound, gray camera and counter are only
        // for the local player.
        DestroyCarComponents();
        if (ActiveCarType != ActiveCarType.LOCAL_PLAYER) return;
        if (SoundManager.Instance)
        {
            SoundManager.Instance.AudioFilesManager.SourceClick.PlayOneShot(SoundManager.Instance.AudioFilesManager.DeathSound);
        }

        if (RespawnCar.Instance)
            RespawnCar.Instance.EnableCameraComponents(true);
	    StartCoroutine(ToGrayCamera());
        if(StatisticsVariable.Instance)
            StatisticsVariable.Instance.CurrentDestroyed++;
        
        foreach (var w in wheel_point)
        {
            w.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits in real time so the game over dialog still appears if ToGrayCamera has paused the game
    /// by then.
    /// </summary>
    private IEnumerator ShowMessage(int place)
    {
        yield return new WaitForSecondsRealtime(2);
        var endGameMessage =
            Instantiate(Resources.Load<GameObject>(
                "Game Over Dialog Window"),
                GameManager.Instance.transform).GetComponent<GameOverDialogueWindow>();  
      endGameMessage.SetDialogueValue(place, Instance._destroyedCars, (int)StatisticsVariable.Instance.CurrentMoney, Instance.Points);

        endGameMessage.YesAction +=
            () =>
            {
                GameManager.Instance.LoadMainMenu();
            };
    }

    IEnumerator ToGrayCamera()
	{
	    // Only the local player gets this filter, in Start, so the fade skips other cars.
	    if (!_destroyScale) yield break;
		float time = 0f;
		float maxTime = 1f;
		_destroyScale.enabled = true;
		while (time < maxTime)
		{
		    time += Time.deltaTime;
			// Raises _Fade from 0 to 1 over about one second, then, except in Testdrive, waits one
			// more second and sets the game state to PAUSE.
			_destroyScale._Fade = Mathf.Lerp(0f, 1f, time/maxTime);
			yield return new WaitForSeconds(Time.deltaTime);
		}
        if (Scores.Instance.GameMode == GameMode.Testdrive)
        {
            yield break;
        }
		yield return new WaitForSeconds(1f);
        GameControllers.Instance.GameState = GameState.PAUSE;

	}

    /// <summary>
    /// Unsubscribes from settings and removes input, audio, effects and soft-body components.
    /// Multiplayer modes keep VehicleController, disabled, and VehicleDamage; the single-player
    /// modes destroy both.
    /// </summary>
    public void DestroyCarComponents()
    {

        SettingsManager.SettingsChanged -= OnSettingsChanged;
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                GetComponent<VehicleController>().enabled = false;
                break;
        }

        
        foreach (BrokenGlass brokenGlassScrypts in GetComponentsInChildren<BrokenGlass>())
        {
            Destroy(brokenGlassScrypts);
        }
        foreach (BrokenGlass1 brokenGlassScrypts in GetComponentsInChildren<BrokenGlass1>())
        {
            Destroy(brokenGlassScrypts);
        }
        Destroy(GetComponent<CarCustomisationManager>());
        Destroy(GetComponent<CarStatisticManager>());
        Destroy(GetComponent<CameraAct>());
        Destroy(GetComponent<VehicleAI_Input>());
        Destroy(GetComponent<VehicleViewConfig>());
        
        Destroy(GetComponent<VehicleAudio>());
        Destroy(GetComponent<VehicleStandardInput>());
        
        Destroy(GetComponent<VehicleTireEffects>());
        Destroy(GetComponent<RigidbodyPause>());
        Destroy(GetComponent<VehicleVisualEffects>());
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                Destroy(GetComponent<VehicleDamage>());
                Destroy(GetComponent<VehicleController>());
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                break;
        }
        if (transform.Find("Bumpers (2)"))
            Destroy(transform.Find("Bumpers (2)").gameObject);


        foreach (TxConstraint cns in GetComponentsInChildren<TxConstraint>())
        {
            Destroy(cns);
        }


        foreach (TxTrussDesigner ttd in GetComponentsInChildren<TxTrussDesigner>())
        {
            Destroy(ttd);
        }


        foreach (TxBody obj in GetComponentsInChildren<TxBody>())
        {
            Destroy(obj);
        }

    }

    /// <summary>
    /// Unsubscribes, removes the car from the table, runs destruction for network players (see the
    /// guard in DestroyCar), and removes objects this car placed outside its own hierarchy.
    /// </summary>
    private void OnDestroy()
    {
        SettingsManager.SettingsChanged -= OnSettingsChanged;
        EnemyTableController.RemoveEnemyFromTable(this);
        DestroyCar(true);
        Destroy(HealthCircle);
        Destroy(LeaderGameObject);
        Destroy(_arrow);
    }

    /// <summary>
    /// Visits inactive children too and leaves the Minimap, CarUp and BaseCarCollider layers alone;
    /// when switching back to "car", direct children of "Triggers" go to CarCollision instead.
    /// </summary>
    public void SetLayerRecursively(string layerName)
    {
        var layer = LayerMask.NameToLayer(layerName);
        foreach (var child in GetComponentsInChildren<Transform>(true))
        {
            var nameLayer = LayerMask.LayerToName(child.gameObject.layer);
            if (nameLayer == "Minimap" || nameLayer == "CarUp" || nameLayer == "BaseCarCollider")
                continue;
            if (layerName == "car" && child.parent && child.parent.name == "Triggers")
            {
                child.gameObject.layer = LayerMask.NameToLayer("CarCollision");
                continue;
            }
            child.gameObject.layer = layer;
        }
       
    }


    /// <summary>
    /// Front and back map to Bumpers, left and right to Side, and any other name to Others.
    /// </summary>
    private static ColliderType GetTypeByName(string objectName)
    {
        switch (objectName)
        {
            case "Forward":
            case "Back":
                return ColliderType.Bumpers;
            case "Right":
            case "Left":
                return ColliderType.Side;
            case "Up":
                return ColliderType.Up;
            case "Bottom":
                return ColliderType.Bottom;
            default:
                return ColliderType.Others;
        }
    }
    public enum ColliderType : int
    {
        Side = 0, Bottom = 1, Up = 2, Bumpers = 3, Others = 4
    }
    /// <summary>
    /// Worked case in Derbi: a relative speed of 20 doubles to 40; another car at twice this car's
    /// speed gives 0.5, so 20; with 1 of 4 wheels gone, 3/4 gives 15, which is at least 10, so it
    /// counts.
    /// </summary>
    public void OnCollisionEnter(Collision collision) {
        if (_waitingOnDialogue)
        {
            return;
        }
        // Only the first contact point places the sparks.
        var contact = collision.contacts[0];
        float multiply = 1f;
        var collVelocity = collision.relativeVelocity.magnitude;
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                break;
            case GameMode.Challenge:
                if (collision.gameObject.CompareTag("Surprise"))
                {
                    collVelocity *= 2f;
                }
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                switch (Scores.Instance.GameMode)
                {
                    case GameMode.Derbi:
                    case GameMode.OnlineDerbi:
                        collVelocity *= 2f;
                        break;
                    case GameMode.OnlineRace:
                    case GameMode.OnlineBomb:
                        collVelocity *= 0.2f;
                        break;
                }
                break;
        }

        var findPlayer = false;
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                findPlayer = CheckOnPlayerTag(collision.transform);
                // A hit on anything that is not a car counts only a third; a car hit scales with
                // the speed ratio of the two cars, clamped to 0.1 to 5.
                if (!findPlayer)
                {
                    multiply *= 0.33f;
                }
                else
                {
                    multiply *= Mathf.Clamp(Rigidbody.velocity.magnitude/collision.rigidbody.velocity.magnitude, 0.1f, 5f);
                }
                break;
        }
		collVelocity *= multiply * Mathf.Abs(_maxWheels - _throwedWheels) / _maxWheels;
		// Weaker hits end here: no sparks, no credit, no damage.
		if (collVelocity < 10f) return;

        LastColliderObject =  collision.gameObject;
        if (Settings.Instance.Effects)
        {
            Quaternion collisionRotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            var collisionPosition = contact.point;
            var particle = Instantiate(InGamePrefabs.Instance.SparksPrefab, collisionPosition,
                    collisionRotation)
                .GetComponent<ParticleSystem>();
            var main = particle.main;
            // Sparks grow with impact: 60 gives a size factor of 2 and a shape factor of 5, the
            // top of its clamp.
            main.startSizeMultiplier *= Mathf.Clamp(collVelocity / 30, 0.5f, 5);
            var shapeModule = particle.shape;
            shapeModule.scale *= Mathf.Clamp(collVelocity / 10, 1, 5);
        }
        // A destroyed car still shows sparks but takes no damage and gives no credit.
        if (Destroyed) return;
        if (findPlayer)
        {
            _lastCarCollided = LastColliderObject.GetComponentInParent<CarDamageManager>();
            if (ActiveCarType == ActiveCarType.LOCAL_PLAYER)
            {
                InGameMessages.ShowDamageInfo(Random.Range(0, 2) == 0 ? UserNetworkState.Hit : UserNetworkState.Damage, _lastCarCollided.CarCustomisationManager.UserName);
            }
            // The attacker gains 1 to 3 points: 45 / 20 = 2.25, clamped and cast, gives 2.
            _lastCarCollided.Points += (int) Mathf.Clamp(collVelocity/20, 1, 3);
        }
        
        // Remote copies never lower their own health; it arrives through OnPhotonSerializeView.
        if (ActiveCarType == ActiveCarType.NETWORK_PLAYER || ActiveCarType == ActiveCarType.NETWORK_AI) return;
        
        
        
        Hp -= collVelocity;
		// Starts a camera shake only if none is running.
		if (ActiveCarType == ActiveCarType.LOCAL_PLAYER && !_shaking)
		    StartCoroutine(GotDmg(collVelocity));
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                break;
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                // Multiplayer modes stop here; the tag-based action is for single-player modes.
                return;
        }

        // An object already tagged "Collided" is skipped, so the action fires at most once per
        // object in each 5-second window.
        if (collision.gameObject.CompareTag(CollidedTag) || collision.gameObject.CompareTag(CollidedTag)) return;

        ActionOnCollision(collision.gameObject.tag);
        StartCoroutine(ReturnTagByTime(collision.gameObject, 5f));
    }


    /// <summary>
    /// Walks from the hit transform up through its parents; true if any of them is tagged "Player".
    /// </summary>
    public static bool CheckOnPlayerTag(Transform trObj)
    {
        while (true)
        {
            if (trObj.CompareTag("Player")) return true;
            if (trObj.parent != null)
            {
                trObj = trObj.parent;
                continue;
            }
            break;
        }
        return false;
    }

    IEnumerator GotDmg(float damage)
    {
	    // Hits under 20 do not shake. The duration is 30/damage clamped to 0.1 to 0.5, so 100
	    // gives 0.3 seconds; the roll swings between ±damage/5 degrees, so 50 gives ±10.
	    if (damage < 20) yield break;
		_shaking = true;
        float dmgTime = 0;
        var needDmgTime = Mathf.Clamp(30f/damage, 0.1f, 0.5f);
        var cameraTransform = Camera.main.transform;
        while (dmgTime < needDmgTime)
        {
            dmgTime += Time.deltaTime;
                Vector3 rotation = cameraTransform.localRotation.eulerAngles;
                rotation.z = Mathf.Lerp(-10*damage/50, 10*damage/50, Mathf.PingPong(dmgTime*2+needDmgTime/2, needDmgTime)/needDmgTime);
                cameraTransform.localRotation = Quaternion.Euler(rotation);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Sets the camera's local rotation to identity at the end.
        cameraTransform.localRotation = Quaternion.identity;
        _shaking = false;
    }

    /// <summary>
    /// Change tag for show brutto kill
    /// </summary>
    public static IEnumerator ReturnTagByTime(GameObject tagGameObject, float time = 5)
    {
        // Stores the tag and puts it back after the delay; if the object is destroyed first,
        // nothing is put back.
        var lastTag = tagGameObject.tag;
        tagGameObject.tag = CollidedTag;
        yield return new WaitForSeconds(time);
        if (tagGameObject)
        {
            tagGameObject.tag = lastTag;
        }
    }

    private void DestroyWheel(bool isDestroy = false)
    {
        // Starts at slot 0 and draws random slots until one holds a wheel; thrown slots are set to
        // null below, so a wheel is never chosen twice.
        var index = 0;
        while (!WHEELdest[index]) index = Random.Range(0, WHEELdest.Length);
        // The thrown wheel is a copy with its own rigid body, enabled mesh collider and tag
        // "wheels", and is removed after 5 seconds; the original is hidden.
        var wheel = Instantiate(WHEELdest[index], WHEELdest[index].transform.position, WHEELdest[index].transform.rotation);
        wheel.tag = "wheels";
        wheel.AddComponent<Rigidbody>();
        if (wheel.GetComponentInChildren<MeshCollider>())
            wheel.GetComponentInChildren<MeshCollider>().enabled = true;
        WHEELdest[index].SetActive(false);
        WHEELdest[index] = null;
        // While the car still drives, the matching wheel collider is turned off so the car loses
        // support there; on destruction this is skipped.
        if(!isDestroy)
            wheel_point[index].GetComponent<WheelCollider>().enabled = false;
        if (!Destroyed)
            StatisticsVariable.Instance.ThrowedWheels++;
        wheel.SetActive(true);
        Destroy(wheel, 5f);
    }

    private void FixedUpdate()
    {
        // Lays the minimap marker flat at 90 degrees, following the car's yaw plus 180, in the
        // health color.
        _sriteRenderer.color = HealthColor;
        var a = transform.rotation.eulerAngles;
        _sriteRenderer.transform.rotation = Quaternion.Euler(90, a.y + 180, a.z);
        switch (ActiveCarType)
        {
            case ActiveCarType.LOCAL_PLAYER:
            case ActiveCarType.LOCAL_AI:
                if (Nitro)
                {
                    Rigidbody.AddForce(transform.forward * _thrust);
                }
                break;
            case ActiveCarType.NETWORK_AI:
            case ActiveCarType.NETWORK_PLAYER:
                // Remote cars aim ahead of the last received position by velocity times the time
                // since it came, and move a fraction of 4 × delta time toward it each step.
                Vector3 finalPosition = _correctPlayerPos + _currentVelocity * (Time.time - _updateTime) ;
                transform.position = Vector3.Lerp(transform.position, finalPosition, Time.deltaTime * 4f);
                transform.rotation = Quaternion.Lerp(transform.rotation, _correctPlayerRot, Time.deltaTime * 4f);
                break;
        }
    }

    /// <summary>
    /// Sent to the owner of a killing car; the DestroyedCars setter scores it there.
    /// </summary>
    [PunRPC]
    public void YouDestroyMessage()
    {
        DestroyedCars++;
    }

    /// <summary>
    /// Sent to all clients; puts the car into the waiting state everywhere.
    /// </summary>
    [PunRPC]
    public void WaitingRefreshCar()
    {
        RestoreCar(false);
    }
    /// <summary>
    /// Sent to all clients; restores the car and announces its name.
    /// </summary>
    [PunRPC]
    public void RefreshCar(String carName)
    {
        RestoreCar(true);
        InGameMessages.ShowMessage(UserNetworkState.Refreshed, carName);
    }
    [PunRPC]
    public void Intouchable(bool active)
    {
        SetLayerRecursively(active ? "Intouchable" : "car");
    }

    /// <summary>
    /// Only shows the kill message; the car itself is not destroyed by this RPC.
    /// </summary>
    [PunRPC]
    public void DestroyCarMessage(string carName, String destroyCarName)
    {
        InGameMessages.ShowMessage(UserNetworkState.Destroy,carName, destroyCarName);
    }
    /// <summary>
    /// Shows the kill message and destroys the car, through the default argument of the private
    /// overload.
    /// </summary>
    [PunRPC]
    public void DestroyCar(String carName, String destroyCarName)
    {
        InGameMessages.ShowMessage(UserNetworkState.Destroy,carName, destroyCarName);
        DestroyCar();
    }

    /// <summary>
    /// When this client becomes master, it takes over the AI cars it only mirrored until now.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        base.OnMasterClientSwitched(newMasterClient);
        if (!newMasterClient.IsLocal) return;
        if (ActiveCarType == ActiveCarType.NETWORK_AI)
        {
            ActiveCarType = ActiveCarType.LOCAL_AI;
        }
    }

    /// <summary>
    /// Photon calls this for observed views; the order of the reads must match the order of the
    /// writes exactly.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(Hp);
            stream.SendNext(Nitro);
            stream.SendNext(DestroyedCars);
            stream.SendNext(Points);
            stream.SendNext(VehicleController.steerInput);
            stream.SendNext(VehicleController.throttleInput);
            stream.SendNext(VehicleController.brakeInput);
            stream.SendNext(VehicleController.handbrakeInput);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(Rigidbody.velocity);
        }
        else
        {
            // Values are set through the property setters, so remote health updates the marker
            // color and can reach the death branches of the Hp setter.
            Hp            = (float)stream.ReceiveNext();
            Nitro         = (bool)stream.ReceiveNext();
            DestroyedCars = (int)stream.ReceiveNext();
            Points        = (int)stream.ReceiveNext();
            VehicleController.steerInput = (float)stream.ReceiveNext();
            VehicleController.throttleInput = (float)stream.ReceiveNext();
            VehicleController.brakeInput = (float)stream.ReceiveNext();
            VehicleController.handbrakeInput = (float)stream.ReceiveNext();
            _correctPlayerPos       = (Vector3)stream.ReceiveNext();
            _correctPlayerRot       = (Quaternion)stream.ReceiveNext();
            _currentVelocity        = (Vector3)stream.ReceiveNext();
            // Marks when the pose came, for the extrapolation in FixedUpdate.
            _updateTime             = Time.time;
        }
    }

    private Vector3 _correctPlayerPos;
    private Quaternion _correctPlayerRot;
	private Vector3 _currentVelocity;
 	private float _updateTime;

    /// <summary>
    /// Fixed damage of 3.33 and an explosion push of 9000 with radius 7 and upward modifier 3; the
    /// enemy is recorded so a resulting kill is credited to it.
    /// </summary>
    public void DamageInPoint(Vector3 position, CarDamageManager enemy)
    {
        Hp -= 3.33f;
        Rigidbody.AddExplosionForce(9000f, position, 7f, 3f);
        LastColliderObject = enemy.gameObject;
        _lastCarCollided = enemy;

        if (Settings.Instance.Effects)
        {
            Instantiate(InGamePrefabs.Instance.SparksPrefab, position, Quaternion.identity)
                .GetComponent<ParticleSystem>();
        }
    }
}
