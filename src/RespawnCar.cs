/*
 * Spawns and respawns the local player car and the bot cars for the current game mode, and applies
 * display settings to the scene and camera. Awake splits the scene's StartPosition markers into
 * one player spot and a list of enemy spots, and Start, the bot spawners and InstantiateCar all
 * use those spots. Offline modes build cars with Resources.Load and Instantiate. Online modes go
 * through Photon: only the master client spawns bots, and the room property used_nicknames is
 * shared so that bot names stay distinct across spawns and removals. _currentCar holds the one
 * live player car, and each respawn destroys the old car and points the camera at the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVP;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Sets the static Instance in Awake and clears it in OnDestroy, so other code can reach the
/// spawner through it only while this object exists.
/// </summary>
public class RespawnCar : MonoBehaviour //Called when level Load, and respawn the player car
{
    public static RespawnCar Instance;
    /// <summary>
    /// Every StartPosition marker after the first lands here. Online spawns and Respawn(-1) index
    /// into this list, so those paths need at least one entry; Random.Range(0, 0) returns 0, and
    /// index 0 of an empty list throws.
    /// </summary>
    private readonly List<Transform> _enemyPositions = new List<Transform>();
    [SerializeField] private GameObject _groundMaterialManager;
    /// <summary>
    /// Pool of bot nicknames for online spawns; SpawnCar keeps redrawing until it finds one that is
    /// not already in the room's used_nicknames.
    /// </summary>
    private List<string> _nicknames = new List<string>
    {
        "Ispenery",
        "FlariurPRO",
        "Teridr",
        "Yama",
        "<<MASTER>>",
        "FatRAT",
        "Rogriara",
        "Caco_Paco",
        "Gunslinger",
        "Higs_0564",
        "Jow_man",
        "Wargrian",
        "Kayalel19",
        "Caneveria",
        "Ort",
        ">Xellyngus<",
        "Weak",
        "Pussirotta",
        "Edilock",
        "Luumu",
        "Windeh",
        "Tickz",
        "Potatotumor",
        "Flowi",
        "Caralys",
        "Thrallmies",
        "Bagrat",
        "Zalamaz",
        "Edipad",
        "Weakbloom",
        "P4wnyhof",
        "Grimmmz",
        "iddqd",
        "Kolento",
        "SilverName",
        "Dog"
    };

    [SerializeField] private Image _tintImage;

    /// <summary>
    /// The first StartPosition found. InstantiateCar uses it for the first offline spawn and then
    /// nulls it, so later respawns start from the current car instead.
    /// </summary>
    private Transform _playerPosition;

    /// <summary>
    /// The prefab loaded for the last offline spawn. It is kept between respawns, so a Challenge
    /// map without its own case reuses it.
    /// </summary>
    private GameObject _currentCarGameObject;

    /// <summary>
    /// Starts as an empty lambda, so MuteCar can invoke it even when nothing has subscribed.
    /// </summary>
    public static Action<bool> MuteCarCallback = (a) => { };
    private EVP.VehicleCameraController _cameraController;
    /// <summary>
    /// The live player car. SpawnEnemyInOnline waits for it, and EnableCameraComponents does
    /// nothing while it is null.
    /// </summary>
    private GameObject _currentCar;

    /// <summary>
    /// Runs before Start, so the spawn positions and the camera controller exist by the time Start
    /// spawns cars. The camera stays disabled until InstantiateCar has placed a car.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        GameControllers.GameStateChanged += OnGameStateChange;
        SettingsManager.SettingsChanged += SettingsChanged;
        _cameraController = GetComponentInChildren<VehicleCameraController>();
        _cameraController.enabled = false;

        // The first object returned becomes the player spot and the rest become enemy spots, so
        // which marker the player gets depends on the order in which FindGameObjectsWithTag
        // returns them.
        GameObject[] startPositionsArray = GameObject.FindGameObjectsWithTag("StartPosition");
        foreach (GameObject startPosition in startPositionsArray) //Search in hierarchy and read out all
            //gameobjects tagged StartPosition 
        {
            if (_playerPosition == null)
            {
                _playerPosition = startPosition.transform;
            }
            else
            {
                _enemyPositions.Add(startPosition.transform);
            }
        }
    }

    /// <summary>
    /// Online modes go back to the main menu when Photon is not connected, and that path also skips
    /// SettingsChanged. OnlineRace and OnlineBomb spawn nothing here. OnlineDerbi only starts the
    /// bot loop, with a random 3 to 9 second delay, and adds SpawnWeapon.
    /// </summary>
    private void Start()
    {
        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                if (!PhotonNetwork.connected)
                {
                    GameControllers.Instance.GameState = GameState.MAIN_MENU;
                    return;
                }

                switch (Scores.Instance.GameMode)
                {
                    case GameMode.OnlineDerbi:
                        StartCoroutine(SpawnEnemyInOnline(Random.Range(3f, 9f)));
                        gameObject.AddComponent<SpawnWeapon>();
                        break;
                }

                break;

            // Offline derby spawns the player first and then the bots, which are drawn from the
            // player's car class.
            case GameMode.Derbi:
                Respawn(true);
                StartCoroutine(SpawnEnemies());
                break;

            default:
                Respawn(true);
                break;
        }

        SettingsChanged();
    }

    /// <summary>
    /// Maps a prefab name to the class used to match bots to the player; unknown names fall back to
    /// Simple.
    /// </summary>
    public static CarType GetCarTypeByName(string carName)
    {
        switch (carName)
        {
            case "Vaz 2106":
            case "Police":
            case "Zil":
                return CarType.Simple;
            case "Camaro":
            case "Mustang":
            case "A8":
            case "GazMuscle":
                return CarType.SportCar;
            case "UAZ":
            case "Niva":
            case "Rock_Picup":
            case "Hambry":
                return CarType.OffRoad;
            case "Kamaz":
            case "Truck":
            case "Bus":
                return CarType.Heavy;
            default:
                return CarType.Simple;
        }
    }

    /// <summary>
    /// Same mapping for the garage, except that A8, GazMuscle, Rock_Picup and Hambry count as
    /// Legendar. Unknown names still fall back to Simple.
    /// </summary>
    public static CarType GetCarGarageTypeByName(string carName)
    {
        switch (carName)
        {
            case "Vaz 2106":
            case "Police":
            case "Zil":
                return CarType.Simple;
            case "Camaro":
            case "Mustang":
                return CarType.SportCar;
            case "UAZ":
            case "Niva":
                return CarType.OffRoad;
            case "Kamaz":
            case "Truck":
            case "Bus":
                return CarType.Heavy;
            case "A8":
            case "GazMuscle":
            case "Rock_Picup":
            case "Hambry":
                return CarType.Legendar;
            default:
                return CarType.Simple;
        }
    }

    /// <summary>
    /// These lists are separate from the name mappings above; for example, SportCar returns only
    /// A8. An unknown type returns a one-element array, so the random pick still has an element to
    /// index.
    /// </summary>
    public static string[] GetCarsOfType(CarType carType)
    {
        switch (carType)
        {
            case CarType.Heavy:
                return new[] {"Kamaz", "Truck", "Bus"};
            case CarType.SportCar:
                return new[] {"A8"};
            case CarType.OffRoad:
                return new[] {"UAZ", "Niva", "Rock_Picup", "Hambry"};
            case CarType.Legendar:
                return new[] {"A8", "GazMuscle", "Rock_Picup"};
            case CarType.Simple:
                return new[] {"Vaz 2106", "Zil", "Police"};
            default:
                return new[] {string.Empty};
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to Length
    /// - 1; for the four OffRoad names it is 0 to 3.
    /// </summary>
    public static string GetRandomCarByType(CarType carType)
    {
        string[] availableCars = GetCarsOfType(carType);
        return availableCars[Random.Range(0, availableCars.Length)];
    }

    /// <summary>
    /// Spawns offline derby bots all in the same frame, one per enemy spot, each a random car of
    /// the player's class flagged LOCAL_AI.
    /// </summary>
    IEnumerator SpawnEnemies()
    {
        CarType myCarType = GetCarTypeByName(Scores.Instance.CurrentCar);

        int spawnedBots = 0;
        // PlayersNumber starts at 1 for the player and rises with each bot. Bots stop at
        // DerbiPlayers or when the enemy spots run out, so DerbiPlayers 3 with 5 spots ends at 4.
        StatisticsVariable.Instance.PlayersNumber = 1;
        int maxBots = Settings.Instance.DerbiPlayers;
        foreach (Transform posit in _enemyPositions)
        {
            if (spawnedBots >= maxBots)
                break;

            var randomCarName = GetRandomCarByType(myCarType);
            // ReturnBestPosition drops the bot onto the ground below its marker.
            GameObject newCar = (GameObject) Instantiate(Resources.Load(randomCarName),
                ReturnBestPosition(posit.position), posit.rotation); //Load and place the player car
            newCar.GetComponent<CarDamageManager>().ActiveCarType = ActiveCarType.LOCAL_AI;
            newCar.GetComponent<CarCustomisationManager>().CarName = randomCarName;
            spawnedBots++;
            StatisticsVariable.Instance.PlayersNumber++;
            newCar.SetActive(true);
        }

        // Every bot is already placed before this wait, which only delays the end of the coroutine
        // by 0.1 real seconds.
        yield return new WaitForSecondsRealtime(.1f);
    }

    /// <summary>
    /// Waits until a player car exists and this client is master, then waits startWaiting seconds,
    /// then adds bots according to the mode. OnlineDerbi adds at most one bot per pass, and only
    /// while the car count is under MaxPlayers. It then restarts itself 7 to 15 real seconds later
    /// with no start delay. OnlineRace fills every free slot once and stops.
    /// </summary>
    public IEnumerator SpawnEnemyInOnline(float startWaiting)
    {
        // Non-master clients keep waiting here frame after frame, so only the master client spawns
        // bots; a client that later becomes master proceeds.
        while (!_currentCar || !PhotonNetwork.isMasterClient)
        {
            yield return null;
        }

        yield return new WaitForSeconds(startWaiting);

        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
                // Counts every CarDamageManager in the scene, players and bots alike, against the
                // room limit.
                var cars = FindObjectsOfType<CarDamageManager>();
                if (cars.Length < PhotonNetwork.room.MaxPlayers)
                {
                    SpawnCar(Random.Range(0, _enemyPositions.Count));
                }

                break;
            case GameMode.OnlineRace:
                // Spawns one bot per slot not taken by a player; MaxPlayers 6 with 2 players gives
                // 4 bots.
                for (int i = 0; i < PhotonNetwork.room.MaxPlayers - PhotonNetwork.room.PlayerCount; i++)
                {
                    // Takes spots from the end of the list backwards: with 4 spots, i = 0 gives
                    // PingPong(3, 3) = 3 and i = 1 gives PingPong(2, 3) = 2.
                    SpawnCar((int) Mathf.PingPong(_enemyPositions.Count - 1 - i, _enemyPositions.Count - 1));
                }

                yield break;
        }

        yield return new WaitForSecondsRealtime(Random.Range(7f, 15f));
        StartCoroutine(SpawnEnemyInOnline(0f));
    }

    /// <summary>
    /// Spawns one networked bot at the given enemy spot with a random car, skin, set of details,
    /// wheel, emblem and unused nickname, all passed to Photon as instantiation data.
    /// </summary>
    void SpawnCar(int spawnPosition)
    {
        // A8, GazMuscle and Rock_Picup appear twice, so each is twice as likely as any other name.
        var names = new[]
        {
            "Camaro",
            "Mustang",
            "A8",
            "GazMuscle",
            "UAZ",
            "Niva",
            "Rock_Picup",
            "A8",
            "GazMuscle",
            "Rock_Picup",
            "Vaz 2106",
            "Zil",
            "Police"
        };

        string carName = names[Random.Range(0, names.Length)];
        Transform posit = _enemyPositions[spawnPosition];

        var carStruct = Scores.Instance.GetCurrentCar(carName);

        // Only skins that have a name are candidates, and the random index is taken over this
        // filtered list.
        List<string> skins = carStruct.Skins.Where(skin => skin.Name != null).Select(skin => skin.Name).ToList();
        string skinName = skins[Random.Range(0, skins.Count)];

        List<string> randomDetails = new List<string>();
        // Random.Range(0, 3) yields 0, 1 or 2, so each default detail is kept with a one in three
        // chance.
        randomDetails.AddRange(CarsAndLevelsStruct.Instance.DefaultCar.Details.Where(detail => Random.Range(0, 3) == 0)
            .Select(detail => detail.Name));
        string randomWheelName = CarsAndLevelsStruct.Instance.DefaultCar.Wheels[Random.Range(0,
            CarsAndLevelsStruct.Instance.DefaultCar.Wheels.Count)].Name;

        var room = PhotonNetwork.room;
        var customProperties = room.CustomProperties;
        // Reads the shared '|'-separated nickname list from the room; both this method and
        // RemoveBot rewrite it.
        List<string> usedNicknames =
            ((string) customProperties["used_nicknames"]).Split('|').ToList();
        string playerNick = string.Empty;
        // Redraws until the nickname is not in the room's list, so bots in one room get distinct
        // names.
        do
        {
            playerNick = _nicknames[Random.Range(0, _nicknames.Count)];
        } while (usedNicknames.Contains(playerNick));

        // SetCustomProperties shares the new name with the room, and RemoveBot takes it out again
        // later.
        usedNicknames.Add(playerNick);
        customProperties["used_nicknames"] = string.Join("|", usedNicknames.ToArray());
        room.SetCustomProperties(customProperties);

        // The int overload of Random.Range excludes 7, so the emblem suffix is 1 to 6.
        string emblemName = "emblema_" + Random.Range(1, 7);
        // InstantiateSceneObject makes the bot a room-owned scene object rather than one owned by
        // this player. The data array is positional: its first element is false here, while
        // InstantiateCar passes true, and the details are joined with ';'.
        var car = PhotonNetwork.InstantiateSceneObject(carName,
            ReturnBestPosition(posit.position), posit.rotation, 0,
            new object[]
            {
                false,
                carName,
                emblemName,
                playerNick,
                skinName,
                string.Join(";", randomDetails.ToArray()),
                randomWheelName,
                carStruct.NitroTime,
                carStruct.Speed,
                carStruct.Strength
            });
        car.SetActive(true);
    }

    /// <summary>
    /// An index of -1 picks a random enemy spot. Offline modes ignore the index and use the player
    /// spot or the current car instead.
    /// </summary>
    public void Respawn(bool savePosition, int indexInPositions = 0)
    {
        StartCoroutine(InstantiateCar(savePosition,
            indexInPositions == -1 ? Random.Range(0, _enemyPositions.Count) : indexInPositions));
    }

    /// <summary>
    /// Builds the new player car, swaps it in for the old one, and activates it a couple of frames
    /// later.
    /// </summary>
    private IEnumerator InstantiateCar(bool savePosition, int indexInPositions = 0)
    {
        GameObject car;
        switch (Scores.Instance.GameMode)
        {
            // OnlineRace and OnlineBomb place the car at an enemy spot and disable its
            // CarStatisticManager and VehicleStandardInput. OnlineDerbi places it the same way but
            // leaves both components on.
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                Transform posit = _enemyPositions[indexInPositions];
                car = PhotonNetwork.Instantiate(Scores.Instance.CurrentCar,
                    ReturnBestPosition(posit.position), posit.rotation, 0, new object[]
                    {
                        true
                    });
                car.GetComponent<CarStatisticManager>().enabled = false;
                car.GetComponent<VehicleStandardInput>().enabled = false;
                break;
            case GameMode.OnlineDerbi:
                Transform posit1 = _enemyPositions[indexInPositions];
                car = PhotonNetwork.Instantiate(Scores.Instance.CurrentCar,
                    ReturnBestPosition(posit1.position), posit1.rotation, 0, new object[]
                    {
                        true
                    });
                break;
            default:
                Vector3 position;
                Quaternion rotation;
                // Position source, in order: the player spot on the first spawn, then the current
                // car's pose, and otherwise this object's own transform.
                if (_playerPosition)
                {
                    position = _playerPosition.position; //Original car start position
                    rotation = _playerPosition.rotation;
                    _playerPosition = null;
                }
                else if (_currentCar)
                {
                    position = _currentCar.transform.position; //Current car start position
                    rotation = _currentCar.transform.rotation;

                    // Zeroing the quaternion's x and z while keeping y and w stands the car back
                    // up. When savePosition is true, the pose is kept unchanged.
                    if (!savePosition) //If car flip
                    {
                        rotation.x = 0;
                        rotation.z = 0;
                        if (_currentCar.transform.position.y < 0) //If car stuck in map ground
                        {
                            // The listed maps keep the low height; on any other map, a car below y
                            // = 0 is lifted to y = 1.
                            switch (Scores.Instance.CurrentMap)
                            {
                                case "Deadly Rocks":
                                case "Highway To Hell":
                                case "Time Loop":
                                    break;
                                default:
                                    position.y = 1;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    position = transform.position;
                    rotation = transform.rotation;
                }

                // Test drives load TestDriveCar instead of CurrentCar. Challenge picks a fixed car
                // per map, and a Challenge map not listed keeps the prefab from the previous
                // spawn.
                if (Scores.Instance.GameMode != GameMode.Challenge)
                {
                    _currentCarGameObject = (GameObject) Resources.Load(
                        Scores.Instance.GameMode != GameMode.Testdrive
                            ? Scores.Instance.CurrentCar
                            : Scores.Instance.TestDriveCar); //Load Right CarObject
                }
                else
                {
                    switch (Scores.Instance.CurrentMap)
                    {
                        case "Christmas":
                            _currentCarGameObject = (GameObject) Resources.Load("Camaro"); //Load Right CarObject
                            break;
                        case "Deadly Rocks":
                            _currentCarGameObject = (GameObject) Resources.Load("Mustang"); //Load Right CarObject
                            break;
                    }
                }

                // Camaro is the fallback whenever nothing was loaded, for example on the first
                // spawn on an unlisted Challenge map, or when Resources.Load finds no prefab of
                // that name.
                if (!_currentCarGameObject)
                {
                    _currentCarGameObject =
                        (GameObject) Resources.Load("Camaro"); //Load Right CarObject  
                }

                car = Instantiate(_currentCarGameObject, ReturnBestPosition(position),
                    rotation); //Load and place the player car

                break;
        }

        // The camera and the static CarDamageManager.Instance switch to the new car before the old
        // one is destroyed. The new car stays inactive until the cleanup below is done.
        _cameraController.target = car.transform;
        CarDamageManager.Instance = car.GetComponent<CarDamageManager>();
        car.SetActive(false);
        Destroy(_currentCar);
        _currentCar = car;

        // Each wait lasts about one frame. The deferred Destroy of the old car therefore completes
        // before objects tagged wheels are removed, and the new car appears only after that.
        yield return new WaitForSeconds(Time.deltaTime);
        foreach (GameObject o in GameObject.FindGameObjectsWithTag("wheels"))
        {
            Destroy(o);
        }

        yield return new WaitForSeconds(Time.deltaTime);

        _currentCar.SetActive(true);
        _cameraController.enabled = true;
        // Clearing the tint's alpha uncovers the screen once the car is active.
        _tintImage.color = new Color(0, 0, 0, 0); //Set Alpha to 0
    }

    /// <summary>
    /// Snaps a spawn point to the first collider straight below it, 0.2 units above the hit, and
    /// returns the point unchanged when nothing is hit. A marker at (5, 10, 3) over ground at y = 2
    /// gives (5, 2.2, 3).
    /// </summary>
    private static Vector3 ReturnBestPosition(Vector3 currentPosition)
    {
        if (Physics.Raycast(currentPosition, Vector3.down, out var hit))
        {
            return new Vector3(hit.point.x, hit.point.y + 0.2f, hit.point.z);
        }

        return currentPosition;
    }

    /// <summary>
    /// Passes the flag to whatever is subscribed to MuteCarCallback.
    /// </summary>
    public void MuteCar(bool mute)
    {
        MuteCarCallback.Invoke(mute);
    }

    /// <summary>
    /// Applies the current settings; it runs from Start and again each time SettingsManager raises
    /// SettingsChanged.
    /// </summary>
    private void SettingsChanged()
    {
        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                // Online modes keep the ground material manager off whatever the Tires setting is.
                _groundMaterialManager.SetActive(false);
                break;
            default:
                _groundMaterialManager.SetActive(Settings.Instance.Tires);
                break;
        }

        // Plays or stops every particle system present at the time of the call; systems created
        // later are not affected by this pass.
        var particles = FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem ps in particles)
        {
            if (!Settings.Instance.Effects)
            {
                ps.Stop();
            }
            else
            {
                ps.Play();
            }
        }

        // Far clip is a per-map base times DetailView clamped to 0.3 to 1. Derbi 1 with DetailView
        // 0.1 gives 600 × 0.3 = 180, and an unlisted map with 0.8 gives 400.
        float farClipPlane = 0;
        switch (Scores.Instance.CurrentMap)
        {
            case "Derbi 1":
            case "Derbi 2":
            case "Derbi 3":
                farClipPlane = 600 * Mathf.Clamp(Settings.Instance.DetailView, .3f, 1f);
                break;
            case "Deadly Rocks":
            case "Tornado Zone":
            case "Highway To Hell":
            case "Time Loop":
                farClipPlane = 3000 * Mathf.Clamp(Settings.Instance.DetailView, .3f, 1f);
                break;
            default:
                farClipPlane = 500 * Mathf.Clamp(Settings.Instance.DetailView, .3f, 1f);
                break;
        }

        _cameraController.GetComponentInChildren<Camera>().farClipPlane = farClipPlane;

        _cameraController.GetComponentInChildren<CameraFilterPack_Blur_Focus>().enabled = Settings.Instance.Effects;
    }

    /// <summary>
    /// Only PAUSE and GAMEPLAY change anything: PAUSE stops the car, its statistics and the camera
    /// and mutes the car, while GAMEPLAY reverses that.
    /// </summary>
    private void OnGameStateChange(GameState newState, GameState lastState)
    {
        switch (newState)
        {
            case GameState.PAUSE:
                EnableCameraComponents(true);
                break;
            case GameState.GAMEPLAY:
                EnableCameraComponents(false);
                break;
        }
    }

    /// <summary>
    /// Passing true disables the car's VehicleController and CarStatisticManager and the camera
    /// controller, and mutes the car; passing false reverses all of it. With no current car, it
    /// returns before touching the camera as well.
    /// </summary>
    public void EnableCameraComponents(bool disable)
    {
        if (!_currentCar)
            return;
        MuteCar(disable);
        if (_currentCar.GetComponent<VehicleController>())
            _currentCar.GetComponent<VehicleController>().enabled = !disable;
        if (_currentCar.GetComponent<CarStatisticManager>())
            _currentCar.GetComponent<CarStatisticManager>().enabled = !disable;
        _cameraController.enabled = !disable;
    }

    public void ChangeCamera()
    {
        _cameraController.NextCameraMode();
    }

    /// <summary>
    /// Unsubscribes from the static events so that a destroyed spawner is no longer called through
    /// them.
    /// </summary>
    void OnDestroy()
    {
        GameControllers.GameStateChanged -= OnGameStateChange;
        SettingsManager.SettingsChanged -= SettingsChanged;
        Instance = null;
    }

    /// <summary>
    /// Removes at most one LOCAL_AI car per call, freeing its nickname in the room before
    /// destroying it over the network. It only acts when there are at least MaxPlayers - 1 cars:
    /// with MaxPlayers 4, three cars allow a removal and two do not.
    /// </summary>
    public void RemoveBot()
    {
        var cars = FindObjectsOfType<CarDamageManager>();
        if (cars.Length < PhotonNetwork.room.MaxPlayers - 1)
            return;

        foreach (CarDamageManager spawnObject in cars)
        {
            if (spawnObject.ActiveCarType != ActiveCarType.LOCAL_AI)
                continue;
            var room = PhotonNetwork.room;
            var customProperties = room.CustomProperties;
            List<string> usedNicknames =
                ((string) customProperties["used_nicknames"]).Split('|').ToList();
            usedNicknames.Remove(spawnObject.CarCustomisationManager.UserName);
            customProperties["used_nicknames"] = string.Join("|", usedNicknames.ToArray());

            room.SetCustomProperties(customProperties);
            PhotonNetwork.Destroy(spawnObject.gameObject);
            break;
        }
    }
}
