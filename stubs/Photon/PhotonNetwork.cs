// Stands in for Photon PUN's client and the Photon cloud, which here is in this process: rooms,
// the lobby, callbacks, network instantiation, RPCs. What this client sends to the other players
// is kept in Sent; PhotonPeer plays the other players' devices.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PhotonTargets { All, Others, AllBuffered }

public enum PhotonLogLevel { ErrorsOnly, Full }

public class PhotonPlayer
{
    public readonly int ID;

    internal PhotonPlayer(int id)
    {
        ID = id;
    }

    public override string ToString()
    {
        return "Player" + ID;
    }
}

public class TypedLobby
{
    public static TypedLobby Default { get; } = new TypedLobby();
}

public class RoomOptions
{
    public bool isOpen = true;
    public bool isVisible = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties = new Hashtable();
    public string[] customRoomPropertiesForLobby = new string[0];
}

public class RoomInfo
{
    public string name { get; internal set; }
    public virtual int playerCount { get; internal set; }
    public byte maxPlayers { get; internal set; }
    public Hashtable customProperties { get; internal set; } = new Hashtable();
    public bool removedFromList { get; internal set; }
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal bool isOpen, isVisible;
    internal string[] lobbyKeys;

    internal Room(string roomName, RoomOptions options, PhotonPlayer creator)
    {
        name = roomName;
        maxPlayers = options.maxPlayers;
        isOpen = options.isOpen;
        isVisible = options.isVisible;
        lobbyKeys = options.customRoomPropertiesForLobby ?? new string[0];
        foreach (KeyValuePair<object, object> kv in options.customRoomProperties ?? new Hashtable()) customProperties[kv.Key] = kv.Value;
        players.Add(creator);
        master = creator;
    }

    public override int playerCount { get { return players.Count; } }

    /// <summary>Merged into the room's properties; the keys listed for the lobby show in its list.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues, bool webForward)
    {
        // The expectedValues and webForward arguments are ignored here, and no
        // OnPhotonCustomRoomPropertiesChanged callback follows, unlike PUN.
        foreach (KeyValuePair<object, object> kv in propertiesToSet) customProperties[kv.Key] = kv.Value;
    }

    internal RoomInfo LobbyInfo()
    {
        RoomInfo info = new RoomInfo { name = name, playerCount = playerCount, maxPlayers = maxPlayers };
        foreach (string key in lobbyKeys)
            if (customProperties.ContainsKey(key)) info.customProperties[key] = customProperties[key];
        return info;
    }
}

public static class PhotonNetwork
{
    internal static readonly List<Room> Rooms = new List<Room>();
    internal static readonly List<string> Sent = new List<string>();
    static int nextPlayerId, nextViewId;
    static bool connected, insideLobby;

    public static bool offlineMode;
    public static bool autoJoinLobby = true;
    public static PhotonLogLevel logLevel;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(1);
    public static Room room { get; private set; }

    public static bool inRoom { get { return room != null; } }
    public static PhotonPlayer masterClient { get { return room?.master; } }
    public static bool isMasterClient { get { return inRoom && room.master == player; } }
    public static int countOfRooms { get { return GetRoomList().Length; } }

    internal static void ResetCloud()
    {
        Rooms.Clear();
        Sent.Clear();
        room = null;
        connected = insideLobby = offlineMode = false;
        autoJoinLobby = true;
        player = new PhotonPlayer(1);
        nextPlayerId = 2;
        nextViewId = 0;
    }

    internal static PhotonPlayer NewPlayer()
    {
        return new PhotonPlayer(nextPlayerId++);
    }

    /// <summary>
    /// This stub connects and enters the lobby at once, calling OnJoinedLobby before it returns and
    /// ignoring the game version. In PUN the connection is asynchronous and its callbacks come
    /// later.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        if (autoJoinLobby)
        {
            insideLobby = true;
            Callback(b => b.OnJoinedLobby());
        }
        return true;
    }

    public static void Disconnect()
    {
        if (room != null) Leave(room, player);
        room = null;
        connected = insideLobby = false;
    }

    /// <summary>The lobby's visible rooms, each with only its lobby properties.</summary>
    public static RoomInfo[] GetRoomList()
    {
        if (!insideLobby) return new RoomInfo[0];
        return Rooms.Where(r => r.isVisible).Select(r => r.LobbyInfo()).ToArray();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // A taken name or a wrong state only returns false here, with no OnPhotonCreateRoomFailed.
        // On success OnCreatedRoom and OnJoinedRoom run before the call returns, where PUN waits
        // for the server.
        if (!connected || inRoom || Rooms.Any(r => r.name == roomName)) return false;
        room = new Room(roomName, roomOptions, player);
        Rooms.Add(room);
        insideLobby = false;
        Callback(b => b.OnCreatedRoom());
        Callback(b => b.OnJoinedRoom());
        return true;
    }

    /// <summary>Joins an open room that is not full; its master stays master.</summary>
    public static bool JoinRoom(string roomName)
    {
        Room r = Rooms.FirstOrDefault(x => x.name == roomName);
        // A failed join only gives false here, with no OnPhotonJoinRoomFailed as in PUN.
        if (!connected || inRoom || r == null || !r.isOpen || r.playerCount >= r.maxPlayers) return false;
        r.players.Add(player);
        room = r;
        insideLobby = false;
        Callback(b => b.OnJoinedRoom());
        return true;
    }

    internal static void Leave(Room r, PhotonPlayer who)
    {
        r.players.Remove(who);
        if (r.master == who) r.master = r.players.FirstOrDefault();
        if (r.players.Count == 0)
        {
            r.removedFromList = true;
            Rooms.Remove(r);
        }
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        GameObject go = Spawn(prefabName, position, rotation, player);
        if (inRoom) Sent.Add("instantiate " + prefabName + " " + go.GetComponent<PhotonView>()?.viewID);
        return go;
    }

    /// <summary>A copy of the registered prefab whose views get new ids and that owner, before it wakes.</summary>
    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
    {
        GameObject prefab = (GameObject)Resources.Load(prefabName);
        return Engine.Clone(prefab, position, rotation, root => Own(root.transform, owner));
    }

    static void Own(Transform t, PhotonPlayer owner)
    {
        PhotonView view = t.gameObject.GetComponent<PhotonView>();
        if (view != null)
        {
            view.viewID = owner.ID * 1000 + ++nextViewId;
            view.owner = owner;
        }
        for (int i = 0; i < t.childCount; i++) Own(t.GetChild(i), owner);
    }

    public static void Destroy(GameObject targetGo)
    {
        Object.Destroy(targetGo);
        if (inRoom) Sent.Add("destroy " + targetGo.GetComponent<PhotonView>()?.viewID);
    }

    /// <summary>The round trip to the in-process cloud, in ms.</summary>
    public static int GetPing()
    {
        // This only times taking a local lock, so the result is near 0, where PUN reports the
        // round trip to the server.
        Stopwatch watch = Stopwatch.StartNew();
        lock (Rooms)
        {
            watch.Stop();
        }
        return (int)System.Math.Round(watch.Elapsed.TotalMilliseconds);
    }

    /// <summary>Every live PunBehaviour gets the callback; one that throws is logged and the rest still run.</summary>
    internal static void Callback(System.Action<Photon.PunBehaviour> call)
    {
        // Only PunBehaviour subclasses are reached here, whereas PUN sends these callbacks to
        // every MonoBehaviour that has the method.
        foreach (GameObject go in Engine.Objects.ToArray())
            foreach (Component c in go.components.ToArray())
                if (c is Photon.PunBehaviour b && c.awoken && !c.destroyed && go.activeInHierarchy)
                {
                    try
                    {
                        call(b);
                    }
                    catch (System.Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
    }
}
