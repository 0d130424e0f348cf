/*
 * Drives one row of the room list. Clicking a row selects it, and clicking the selected row again
 * clears the selection to -1; either way the list is refreshed. RefreshInfo shows the name and a
 * count such as "2/4".
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectRoomInfo : MonoBehaviour {
    public Text textRoomName, TextCountPlayers;
    public string roomName;
    public int currentPlayers, maxPlayers, id;

    public void SelectRoom()
    {
        if (Play.Instance.selectRoomButton != id)
        {
            Play.Instance.selectRoomButton = id;
            Play.Instance.RefreshListRooms();
        }
        else
        {
            Play.Instance.selectRoomButton = -1;
            Play.Instance.RefreshListRooms();
        }
    }
    public void RefreshInfo()
    {
        textRoomName.text = roomName;
        TextCountPlayers.text = currentPlayers + "/" + maxPlayers;
    }

}
