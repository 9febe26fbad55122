// Stand-in for Photon PUN classic's PhotonNetwork: one local peer, no server; rooms hold only this player (a test may count others in).
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Connection and room state of the one local peer. Connecting succeeds at once; there are no other players,
/// so random joins find no room and "Others" RPCs reach nobody. Callbacks (OnJoinedRoom, ...) are sent by name
/// to every active MonoBehaviour on the next frame, as PUN does.
/// </summary>
public static class PhotonNetwork
{
    public static bool autoJoinLobby = true;
    public static bool InstantiateInRoomOnly = true;

    static bool offline;
    static GameObject handler;
    static readonly Queue<KeyValuePair<string, object[]>> pending = new Queue<KeyValuePair<string, object[]>>();

    public static PhotonPlayer player { get; } = new PhotonPlayer(true, string.Empty);
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    public static bool connected { get; private set; }
    public static Room room { get; private set; }
    public static bool inRoom => room != null;
    public static bool isMasterClient => offline || inRoom;
    public static int countOfPlayers => connected && !offline ? 1 : 0;
    public static int countOfRooms => inRoom && !offline ? 1 : 0;

    public static bool offlineMode
    {
        get => offline;
        set
        {
            if (value == offline) return;
            if (inRoom) { Debug.LogError("PhotonNetwork: offlineMode can't change while in a room."); return; }
            offline = value;
            connected = value;
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) { Debug.Log("Warning: PhotonNetwork: already connected."); return false; }
        connected = true;
        Debug.Log("PhotonNetwork: connected (local peer, game version " + gameVersion + ").");
        OnMaster();
        return true;
    }

    public static void Disconnect()
    {
        room = null;
        offline = connected = false;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
    {
        if (!connected || inRoom) { Debug.LogError("PhotonNetwork: CreateRoom needs a connection and no room."); return false; }
        Enter(new Room(roomOptions ?? new RoomOptions()));
        return true;
    }

    /// <summary>Offline this makes a room, as PUN does; online no other peer has a room, so the join fails.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, byte expectedMaxPlayers = 0)
    {
        if (!connected || inRoom) return false;
        if (offline) Enter(new Room(new RoomOptions { MaxPlayers = expectedMaxPlayers }));
        else Callback("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
        return true;
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom) return false;
        room = null;
        if (!offline) OnMaster();
        return true;
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties) => player.SetCustomProperties(customProperties);

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        if (!connected || InstantiateInRoomOnly && !inRoom) { Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room."); return null; }
        return Spawn(prefabName, position, rotation, data, player);
    }

    /// <summary>A room-owned object (no owner); only the master client may create it.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!connected || !isMasterClient) { Debug.LogError("PhotonNetwork.InstantiateSceneObject " + prefabName + ": not the master client."); return null; }
        return Spawn(prefabName, position, rotation, data, null);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo) Object.Destroy(targetGo);
    }

    /// <summary>Resources.Load + Instantiate; the prefab's PhotonViews carry data and owner into the clone before its Awake.</summary>
    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer owner)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (!prefab) { Debug.LogError("PhotonNetwork: no prefab " + prefabName + " in Resources."); return null; }
        var views = prefab.GetComponentsInChildren<PhotonView>(true);
        foreach (var view in views) { view.instantiationData = data; view.owner = owner; }
        try { return Object.Instantiate(prefab, position, rotation); }
        finally { foreach (var view in views) { view.instantiationData = null; view.owner = null; } }
    }

    static void Enter(Room newRoom)
    {
        room = newRoom;
        Callback("OnJoinedRoom");
    }

    static void OnMaster()
    {
        if (autoJoinLobby) Callback("OnJoinedLobby");
    }

    internal static void Callback(string message, object argument = null)
    {
        pending.Enqueue(new KeyValuePair<string, object[]>(message, argument == null ? new object[0] : new[] { argument }));
        if (handler) return;
        handler = new GameObject("PhotonMono");
        handler.AddComponent<PhotonHandler>();
        Object.DontDestroyOnLoad(handler);
    }

    /// <summary>Sends the queued callbacks; run each frame by the PhotonMono object.</summary>
    internal static void DispatchCallbacks()
    {
        while (pending.Count > 0)
        {
            var call = pending.Dequeue();
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (behaviour) PhotonMessages.Call(behaviour, call.Key, call.Value, false);
        }
    }

    class PhotonHandler : MonoBehaviour
    {
        void Update() => DispatchCallbacks();
    }
}

/// <summary>
/// Finds a method by name (any accessibility, walking base types) taking these arguments (a callback may also take
/// none) and calls it.
/// </summary>
static class PhotonMessages
{
    internal static bool Call(object target, string name, object[] args, bool rpcOnly)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var type = target.GetType(); type != null; type = type.BaseType)
            foreach (var method in type.GetMethods(flags))
            {
                if (method.Name != name || rpcOnly && !method.IsDefined(typeof(PunRPC), true)) continue;
                var count = method.GetParameters().Length;
                if (count != args.Length && (rpcOnly || count != 0)) continue;
                method.Invoke(target, count == 0 ? null : args);
                return true;
            }
        return false;
    }
}
