/*
 * Handles Photon networking callbacks for the menu. StartConnect connects with full logging and
 * joins the lobby automatically. Joining the lobby or a room switches Play's UI windows. Player
 * join and leave events make every client refresh the room's player data over RPC. A newcomer is
 * also sent the map the room has selected.
 */
using UnityEngine;

public class PUNController : Photon.PunBehaviour
{
    /// <summary>
    /// Set in Awake, so callers must not read it before this object has awoken.
    /// </summary>
    public static PUNController Instance = null;

    void Awake()
    {
        Instance = this;
    }

    public void StartConnect()
    {
        PhotonNetwork.logLevel = PhotonLogLevel.Full;
        PhotonNetwork.autoJoinLobby = true;
        // autoJoinLobby makes OnJoinedLobby fire once the connection is up.
        PhotonNetwork.ConnectUsingSettings("v1.0");
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer pl)
    {
        Play.Instance.PhotonView.RPC("RefreshDataPlayerInRoom", PhotonTargets.All);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer pl)
    {
        Play.Instance.PhotonView.RPC("RefreshDataPlayerInRoom", PhotonTargets.All);
        // Sends the current map choice only to the player who just joined.
        RoomController.Instance.SendRPCSetMap(RoomController.Instance.SelectedMap, pl);
    }

    public override void OnCreatedRoom()
    {

    }

    public override void OnJoinedRoom()
    {
        Debug.Log("Joined to room!");
        Play.Instance.WindowMultiplayer = Play.WindowsMultiplayer.Room;
        Play.Instance.RefreshUI();

        // Non-master clients cannot start the race, so their start button is hidden. The master
        // refreshes the map choices instead.
        if (!PhotonNetwork.isMasterClient)
        {
            RoomController.Instance.ButtonStartRace.gameObject.SetActive(false);
            GetCustomProperties(PhotonNetwork.room);
        }
        else
        {
            RoomController.Instance.RefreshUIMaps();
        }
        // The RPC targets only this client, so the joiner refreshes its own room data.
        Play.Instance.PhotonView.RPC("RefreshDataPlayerInRoom", PhotonNetwork.player);
        }

    public void GetCustomProperties(Room r)
    {
        int count = 0;
        // Counts the room's custom properties, looking each one up by integer key from 0 to
        // Count-1 and logging it. An empty set logs a notice instead.
        for (int i = 0; i < r.customProperties.Count; i++)
        {
            count++;
            Debug.Log(r.customProperties[i].ToString());
        }

        if (count <= 0) Debug.Log("Properties is null");

    }
    public void GetCustomProperties(RoomInfo r)
    {
        int count = 0;
        for (int i = 0; i < r.customProperties.Count; i++)
        {
            count++;
            Debug.Log(r.customProperties[i].ToString());
        }

        if (count <= 0) Debug.Log("Properties is null");
    }

    public override void OnJoinedLobby()
    {
        Debug.Log("Joined to lobby!");
        Play.Instance.CanvasMultiplayer.SetActive(true);
        Play.Instance.CanvasPlay.SetActive(false);
        Play.Instance.RefreshUI();
        Play.Instance.LoadingMultiplayerText.gameObject.SetActive(false);

    }

}
