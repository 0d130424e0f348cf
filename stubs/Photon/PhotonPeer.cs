// Stands in for another player's device, which reaches this client only through the cloud: it
// opens or joins rooms, leaves, calls RPCs on this client's views and spawns its own objects.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonPeer
{
    public readonly PhotonPlayer Player = PhotonNetwork.NewPlayer();
    Room room;

    /// <summary>What this client sent to the others, in order.</summary>
    public static List<string> Sent { get { return PhotonNetwork.Sent; } }

    /// <summary>A room in the lobby under that name, with its properties all shown in the list.</summary>
    public static PhotonPeer OpenRoom(string roomName, Hashtable properties)
    {
        PhotonPeer peer = new PhotonPeer();
        RoomOptions options = new RoomOptions { maxPlayers = 4, customRoomProperties = properties };
        options.customRoomPropertiesForLobby = new List<object>(properties.Keys).ConvertAll(k => k.ToString()).ToArray();
        peer.room = new Room(roomName, options, peer.Player);
        PhotonNetwork.Rooms.Add(peer.room);
        return peer;
    }

    /// <summary>Joins this client's room.</summary>
    public static PhotonPeer JoinMyRoom()
    {
        PhotonPeer peer = new PhotonPeer { room = PhotonNetwork.room };
        peer.room.players.Add(peer.Player);
        PhotonNetwork.Callback(b => b.OnPhotonPlayerConnected(peer.Player));
        return peer;
    }

    public void Leave()
    {
        PhotonNetwork.Leave(room, Player);
        if (room == PhotonNetwork.room) PhotonNetwork.Callback(b => b.OnPhotonPlayerDisconnected(Player));
        room = null;
    }

    /// <summary>An RPC this player sends to one of this client's views; it runs here at once.</summary>
    public void Rpc(PhotonView view, string methodName, params object[] parameters)
    {
        view.Run(methodName, parameters);
    }

    /// <summary>This player's network-instantiated copy of a registered prefab, which is not this client's.</summary>
    public GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        return PhotonNetwork.Spawn(prefabName, position, rotation, Player);
    }
}
