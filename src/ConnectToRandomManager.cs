using System.Collections;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Photon matchmaking of the online modes, on an object of its own that outlives the scenes:
/// connects, joins a random open room of the mode or creates one (its map and the "used_nicknames"
/// of the players and bots in it), publishes the player's car as custom properties, loads the map
/// when the game starts (a derby at once, a race when the master starts it), spawns the player's
/// car in its slot and leaves rooms. In a race the master fills the free seats with bots and the
/// cars go after the 3-2-1 count.
/// </summary>
public class ConnectToRandomManager : Photon.PunBehaviour
{
    private const string GameVersion = "1";
    private const string ModeKey = "mode";
    private const string MapKey = "map";
    private const string NicknamesKey = "used_nicknames";
    private const byte MaxPlayers = 4;

    /// <summary>
    /// Seconds the master of a race room waits for players before it starts the race with bots.
    /// </summary>
    private const float WaitForPlayersTime = 10f;

    private static readonly string[] DerbiMaps = { "Derbi 1", "Derbi 2", "Derbi 3" };
    private static readonly string[] RaceMaps = { "Metro" };

    private static ConnectToRandomManager _instance;
    private GameMode _mode;
    private bool _joining;
    private bool _searching;

    private static ConnectToRandomManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = new GameObject("ConnectToRandomManager").AddComponent<ConnectToRandomManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// offline: Photon's offline mode (a room of this device only).
    /// </summary>
    public static void Connect(bool offline)
    {
        PhotonNetwork.offlineMode = offline;
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }

    public static void ConnectToGame(GameMode mode)
    {
        var manager = Instance;
        manager._mode = mode;
        manager._joining = true;
        if (MainMenuManager.Instance)
        {
            MainMenuManager.Instance.WaitingForConnectShow(true);
        }
        Connect(false);
        manager.JoinRoom();
    }

    /// <summary>
    /// The master closes the room and everyone in it loads the map.
    /// </summary>
    public static void StartAnyGame()
    {
        PhotonNetwork.room.IsOpen = false;
        Instance.LoadMap();
    }

    /// <summary>
    /// rejoin: then join a new room of the same mode (the online restart).
    /// </summary>
    public static void LeaveRooms(bool rejoin)
    {
        var manager = Instance;
        manager._joining = rejoin;
        manager._searching = false;
        if (MainMenuManager.Instance)
        {
            MainMenuManager.Instance.WaitingForConnectShow(false);
        }
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        manager.JoinRoom();
    }

    private void JoinRoom()
    {
        if (!_joining || _searching || !PhotonNetwork.connected || PhotonNetwork.inRoom)
        {
            return;
        }
        _searching = true;
        PhotonNetwork.playerName = Scores.Instance.Nickname;
        PhotonNetwork.JoinRandomRoom(new Hashtable { { ModeKey, (int)_mode } }, MaxPlayers);
    }

    public override void OnJoinedLobby()
    {
        JoinRoom();
    }

    /// <summary>
    /// No open room of the mode: this player makes one, on a map of the mode, and is its master.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        if (!_joining)
        {
            return;
        }
        var maps = _mode == GameMode.OnlineRace ? RaceMaps : DerbiMaps;
        PhotonNetwork.CreateRoom(null, new RoomOptions
        {
            MaxPlayers = MaxPlayers,
            CustomRoomProperties = new Hashtable { { ModeKey, (int)_mode }, { MapKey, maps[Random.Range(0, maps.Length)] }, { NicknamesKey, PhotonNetwork.playerName } },
            CustomRoomPropertiesForLobby = new[] { ModeKey },
        }, TypedLobby.Default);
    }

    public override void OnJoinedRoom()
    {
        if (!_joining)
        {
            return;
        }
        _joining = _searching = false;
        if (MainMenuManager.Instance)
        {
            MainMenuManager.Instance.WaitingForConnectShow(false);
        }
        var car = Scores.Instance.GetCurrentCarScore(Scores.Instance.CurrentCar);
        PhotonNetwork.SetPlayerCustomProperties(new Hashtable
        {
            { "CarName", car.TargetName }, { "SkinName", car.ActiveSkin }, { "Details", string.Join(";", car.ActiveDetails.ToArray()) },
            { "WheelName", car.ActiveWheel }, { "Nitro", car.NitroTime }, { "Speed", car.Speed }, { "Strength", car.Strength },
            { "UserName", Scores.Instance.Nickname }, { "Embleme", Scores.Instance.Embleme },
        });
        var nicknames = (string)PhotonNetwork.room.CustomProperties[NicknamesKey];
        if (!nicknames.Split('|').Contains(PhotonNetwork.playerName))
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { NicknamesKey, nicknames + "|" + PhotonNetwork.playerName } });
        }
        if (_mode == GameMode.OnlineDerbi)
        {
            LoadMap();
        }
        else if (PhotonNetwork.isMasterClient)
        {
            StartCoroutine(StartByTime(PhotonNetwork.room));
        }
    }

    private IEnumerator StartByTime(Room room)
    {
        yield return new WaitForSeconds(WaitForPlayersTime);
        if (PhotonNetwork.room == room && room.IsOpen)
        {
            StartAnyGame();
        }
    }

    /// <summary>
    /// A joining player takes a bot's seat.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient && RespawnCar.Instance)
        {
            RespawnCar.Instance.RemoveBot();
        }
    }

    /// <summary>
    /// The master frees the nickname of a player who left.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            var nicknames = ((string)PhotonNetwork.room.CustomProperties[NicknamesKey]).Split('|').Where(name => name != otherPlayer.NickName);
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { NicknamesKey, string.Join("|", nicknames.ToArray()) } });
        }
    }

    private void LoadMap()
    {
        BaseDialogueWindow.DialogActive = false;
        Scores.Instance.GameMode = _mode;
        Scores.Instance.CurrentMap = (string)PhotonNetwork.room.CustomProperties[MapKey];
        GameControllers.Instance.GameState = GameState.GAMEPLAY;
        GameControllers.Instance.StartCoroutine(GameControllers.Instance.LoadLoadScene());
    }

    /// <summary>
    /// On the room's map: the player's car in the slot of its number in the room; a race starts.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        if (!PhotonNetwork.inRoom || scene.name != (string)PhotonNetwork.room.CustomProperties[MapKey] || !RespawnCar.Instance)
        {
            return;
        }
        RespawnCar.Instance.Respawn(true, PhotonNetwork.room.PlayerCount - 1);
        if (_mode == GameMode.OnlineRace)
        {
            RespawnCar.Instance.StartCoroutine(StartRace());
        }
    }

    private static IEnumerator StartRace()
    {
        EnemyTableController.Instance.ShowWaitingPanel(true);
        EnemyTableController.Instance.SetCurrentPlayerText();
        RespawnCar.Instance.StartCoroutine(RespawnCar.Instance.SpawnEnemyInOnline(0f));
        yield return new WaitForSeconds(1f);
        EnemyTableController.Instance.ShowWaitingPanel(false);
        InGameMessages.Instance.StartCoroutine(InGameMessages.Instance.CountDownMessage(() =>
        {
            foreach (var car in FindObjectsOfType<CarDamageManager>())
            {
                if (car.ActiveCarType == ActiveCarType.LOCAL_PLAYER)
                {
                    car.CarStatisticManager.enabled = true;
                    car.GetComponent<VehicleStandardInput>().enabled = true;
                }
                else if (car.ActiveCarType == ActiveCarType.LOCAL_AI)
                {
                    car.GetComponent<VehicleAI_Input>().enabled = true;
                }
            }
        }));
    }
}
