// Stand-in for Photon PUN classic's PhotonView, PhotonPlayer, Room, RoomOptions, PhotonStream, PunRPC and ExitGames Hashtable.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: a dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }

        /// <summary>Copies the entries of <paramref name="changes"/> in; a null value removes its key.</summary>
        internal void Apply(Hashtable changes)
        {
            foreach (var entry in new List<KeyValuePair<object, object>>(changes))
                if (entry.Value == null) Remove(entry.Key);
                else base[entry.Key] = entry.Value;
        }
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
    public PhotonPlayer(bool isLocal, string nickName)
    {
        IsLocal = isLocal;
        NickName = nickName;
    }

    public string NickName { get; set; }
    public bool IsLocal { get; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        CustomProperties.Apply(propertiesToSet);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomInfo
{
    public int MaxPlayers { get; set; }
    public bool IsOpen { get; set; } = true;
    public Hashtable CustomProperties { get; } = new Hashtable();
}

public class Room : RoomInfo
{
    public Room(RoomOptions options)
    {
        MaxPlayers = options.MaxPlayers;
        IsOpen = options.IsOpen;
        if (options.CustomRoomProperties != null) CustomProperties.Apply(options.CustomRoomProperties);
    }

    /// <summary>Players in this room: the local player while it is the current room, and the others that a test counts into every room.</summary>
    public int PlayerCount => PhotonNetwork.room == this ? 1 + OtherPlayers : 0;
    public static int OtherPlayers;

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        CustomProperties.Apply(propertiesToSet);
    }
}

public struct PhotonMessageInfo { }

/// <summary>What OnPhotonSerializeView writes (SendNext) or reads back in the same order (ReceiveNext).</summary>
public class PhotonStream
{
    readonly List<object> data;
    int read;

    public PhotonStream(bool write, object[] incomingData = null)
    {
        isWriting = write;
        data = new List<object>(incomingData ?? new object[0]);
    }

    public bool isWriting { get; }
    public void SendNext(object obj) => data.Add(obj);
    public object ReceiveNext() => data[read++];
}

/// <summary>
/// A networked object's identity: owner (null for room objects, which the master client controls) and the
/// data given to PhotonNetwork.Instantiate. RPCs run the [PunRPC] methods of this object's components here,
/// the only peer.
/// </summary>
public class PhotonView : MonoBehaviour
{
    public object[] instantiationData { get; internal set; }
    public PhotonPlayer owner { get; internal set; }
    public bool isMine => owner != null ? owner.IsLocal : PhotonNetwork.isMasterClient;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom) { Debug.Log("Warning: RPC " + methodName + " not sent: not in a room."); return; }
        if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered) Execute(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == null) { Debug.LogError("RPC " + methodName + " not sent: no target player."); return; }
        if (PhotonNetwork.inRoom && targetPlayer.IsLocal) Execute(methodName, parameters);
    }

    void Execute(string methodName, object[] parameters)
    {
        foreach (var component in gameObject.GetComponents<MonoBehaviour>())
            if (component && PhotonMessages.Call(component, methodName, parameters ?? new object[0], true)) return;
        Debug.LogError("PhotonView on " + name + " has no [PunRPC] method " + methodName + ".");
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The PhotonView on this object; null (false) when there is none or it was destroyed.</summary>
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    /// <summary>PUN's callbacks as overridable methods; PhotonNetwork sends them by name.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}
