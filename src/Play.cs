/*
 * Runs the play menu for both game modes. RefreshUI shows or hides groups of objects according to
 * ModeGame and the current multiplayer or singleplayer window, and each setter changes one of
 * those states and then calls it. The multiplayer side starts a Photon connection through a
 * PUNController object, lists lobby rooms as buttons, and creates, joins and starts rooms. Rooms
 * carry an "IsStart" property, set false on creation and true by StartGame, which the room list
 * reads to hide games already under way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
public class Play : MonoBehaviour {
	//Instance
	public static Play Instance = null;
    //Objectos
	public ModesGame ModeGame;
	public WindowsMultiplayer WindowMultiplayer;
	public WindowsSingleplayer WindowSingleplayer;
	public GameObject CanvasMultiplayer;
	public GameObject CanvasPlay;
	public GameObject CanvasSingleplayer;
	public GameObject[] srmGOs;
	public GameObject[] srGOs;
	public GameObject[] rGos;
	public GameObject[] smGos;
	public GameObject[] buttonsMap;
	public GameObject[] buttonsDifficultiys;
	public GameObject PrefabButtonRoom;
	public GameObject ParentListRoom;
	public PhotonView PhotonView;
	public Button Connect;
	public Text LoadingMultiplayerText;

	private List<GameObject> buttonsRoom = new List<GameObject>();
	/// <summary>
	/// Index into buttonsRoom of the chosen room, or -1 for none. RefreshListRooms greys that entry
	/// and enables Connect only when it is not -1.
	/// </summary>
	public int selectRoomButton = -1;

	public enum ModesGame{
		Singleplayer,
		Multiplayer
	}

	public enum WindowsMultiplayer{
		SelectRoomMode,
		SelectRoom,
		SelectMap,
		Room,
	}

	public enum WindowsSingleplayer{
		SelectDifficulty,
		SelectMap,
	}

	public enum Difficulitys{
		Easy,
		Normal,
		Hard,
	}

	void Awake () {
		Instance = this;
	}

    public void BackSingle()
    {
				// Back from difficulty returns to the play canvas, and back from map returns to
				// difficulty.
				switch (WindowSingleplayer) {
				case WindowsSingleplayer.SelectDifficulty:
						CanvasPlay.SetActive(true);
						CanvasSingleplayer.SetActive(false);
						break;
				case WindowsSingleplayer.SelectMap:
						WindowSingleplayer = global::Play.WindowsSingleplayer.SelectDifficulty;
						RefreshUI ();
						break;
				}
    }

    public void SetDifficulitys(int i)
    {
        // Values outside 0 to 2 leave the difficulty unchanged but still advance to map selection.
        switch (i)
        {
            case 0:
                C_Difficulty.Instance.Difficulty = C_Difficulty.Difficultys.Easy;
                break;
            case 1:
                C_Difficulty.Instance.Difficulty = C_Difficulty.Difficultys.Normal;
                break;
            case 2:
				C_Difficulty.Instance.Difficulty = C_Difficulty.Difficultys.Hard;
                break;
        }
        WindowSingleplayer = global::Play.WindowsSingleplayer.SelectMap;
        RefreshUI();
    }

	public void SelectSingleplayer(){
		ModeGame = global::Play.ModesGame.Singleplayer;
		CanvasPlay.SetActive (false);
		RefreshUI ();
	}

	/// <summary>
	/// Only multiplayer has extra work: it shows the loading text and starts connecting.
	/// Singleplayer just stores the mode.
	/// </summary>
	public void SelectModeGame(ModesGame mG){
		ModeGame = mG;
		switch (mG) {
		case global::Play.ModesGame.Multiplayer:
			LoadingMultiplayerText.gameObject.SetActive(true);
			CreatePUNController();
			break;
		}
	}

	/// <summary>
	/// Needs at least two players in the room. With one, the call returns and changes nothing.
	/// </summary>
	public void StartGame(){
		//Check player count to start
		if(PhotonNetwork.room.playerCount <=1)return;
		//lock room
		ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
		// Setting IsStart to true drops the room from room lists, since RefreshListRooms skips
		// started rooms.
		customProperties.Add("IsStart", true);
		PhotonNetwork.room.SetCustomProperties(customProperties, null, false);
		// Every client in the room, this one included, receives the LoadLevel RPC with
		// RoomController's level id.
		PhotonView.RPC ("LoadLevel", PhotonTargets.All, RoomController.Instance.GetLevelID ());
	}

	public void JoinRoom(){
		// Requires selectRoomButton to index a button built by the last RefreshListRooms.
		string roomName = buttonsRoom [selectRoomButton].GetComponent<ObjectRoomInfo> ().roomName;
		PhotonNetwork.JoinRoom (roomName);
	}

	public void HideCanvasMultiplayer(){
		CanvasMultiplayer.SetActive (false);
	}

	/// <summary>
	/// 0 is room mode, 1 is the room list (rebuilt on entry), 2 is the room and 3 is map. Other
	/// values keep the window and only refresh.
	/// </summary>
	public void SetWindowMultiplayer(int i){
		switch (i) {
		case 0:
			WindowMultiplayer = global::Play.WindowsMultiplayer.SelectRoomMode;
			break;
		case 1:
			WindowMultiplayer = global::Play.WindowsMultiplayer.SelectRoom;
			RefreshListRooms();
			break;
		case 2:
			WindowMultiplayer = global::Play.WindowsMultiplayer.Room;
			break;
		case 3:
			WindowMultiplayer = global::Play.WindowsMultiplayer.SelectMap;
			break;
		}
		RefreshUI ();
	}

	public void RefreshListRooms(){
		//Destroy list room before list refresh 
		for(int i =0; i<buttonsRoom.Count;i++){
			// Old buttons are destroyed and the list is cleared, so each refresh rebuilds from
			// Photon's current room list.
			Destroy(buttonsRoom[i]);
		}
		buttonsRoom.Clear();
		RoomInfo[] roomList = PhotonNetwork.GetRoomList();
		//Create list rooms
		for (int i = 0; i < roomList.Length; i++) {
			// Removed rooms, and started rooms below, get no button, so button indexes stay
			// contiguous from 0.
			if(roomList[i].removedFromList)continue;
			// The cast expects each listed room to expose IsStart to the lobby, as rooms from
			// CreateRoom do.
			if((bool)roomList[i].customProperties["IsStart"])continue;
			GameObject buttonRoom = Instantiate (PrefabButtonRoom, Vector3.zero, Quaternion.identity);
			// Greys out the entry whose button index matches the selection.
			if(selectRoomButton==buttonsRoom.Count){
				buttonRoom.GetComponent<Image>().color = Color.grey;
			}
			buttonRoom.transform.SetParent(ParentListRoom.transform);
			ObjectRoomInfo objectRoomInfo = buttonRoom.GetComponent<ObjectRoomInfo>();
			objectRoomInfo.roomName = roomList[i].name;
			objectRoomInfo.maxPlayers= roomList[i].maxPlayers;
			objectRoomInfo.currentPlayers= roomList[i].playerCount;
			// The id equals this button's index in buttonsRoom, the same index JoinRoom reads
			// through selectRoomButton.
			objectRoomInfo.id = buttonsRoom.Count;
			objectRoomInfo.RefreshInfo();
			buttonsRoom.Add(buttonRoom);
		}
		if(selectRoomButton == -1){
			Connect.interactable = false;
		}
		else{
			Connect.interactable = true;
		}
	}

	public void RefreshUI(){
		// Multiplayer shows exactly one of the room, room-mode and room-list groups. The SelectMap
		// window has no case, so those three keep their previous state.
		if (ModeGame == global::Play.ModesGame.Multiplayer) {
			CanvasMultiplayer.SetActive(true);
			CanvasSingleplayer.SetActive(false);
			switch (WindowMultiplayer) {
			case global::Play.WindowsMultiplayer.Room:
				SetActiveArrayGOs (rGos, true);
				SetActiveArrayGOs (srmGOs, false);
				SetActiveArrayGOs (srGOs, false);
				break;
			case global::Play.WindowsMultiplayer.SelectRoomMode:
				SetActiveArrayGOs (rGos, false);
				SetActiveArrayGOs (srmGOs, true);
				SetActiveArrayGOs (srGOs, false);
				break;
			case global::Play.WindowsMultiplayer.SelectRoom:
				SetActiveArrayGOs (rGos, false);
				SetActiveArrayGOs (srmGOs, false);
				SetActiveArrayGOs (srGOs, true);
				break;
			}
			SetActiveArrayGOs (buttonsDifficultiys, false);
			SetActiveArrayGOs (buttonsMap, false);
		} else if (ModeGame == global::Play.ModesGame.Singleplayer) {
			CanvasMultiplayer.SetActive(false);
			CanvasSingleplayer.SetActive(true);

			// Singleplayer swaps between difficulty and map buttons and hides all multiplayer
			// groups.
			switch (WindowSingleplayer) {
			case WindowsSingleplayer.SelectDifficulty:
				SetActiveArrayGOs (buttonsDifficultiys, true);
				SetActiveArrayGOs (buttonsMap, false);
				break;
			case WindowsSingleplayer.SelectMap:
				SetActiveArrayGOs (buttonsDifficultiys, false);
				SetActiveArrayGOs (buttonsMap, true);
				break;
			}
			SetActiveArrayGOs (rGos, false);
			SetActiveArrayGOs (srmGOs, false);
			SetActiveArrayGOs (srGOs, false);

		}
	}

	void SetActiveArrayGOs(GameObject[] array, bool value){
		for (int i = 0; i < array.Length; i++) {
			array[i].SetActive(value);
		}
	}

	void SetActiveGO(GameObject g, bool value){
		g.SetActive (value);
	}

	void CreatePUNController(){
		// Reuses an existing #PUNController object so repeated selections add no second
		// controller, and otherwise creates one. Either way StartConnect is called.
		GameObject punController = GameObject.Find ("#PUNController");
		if (punController != null) {
			PUNController pUNController = punController.GetComponent<PUNController> ();
			pUNController.StartConnect ();
			return;
		}
		GameObject gO = new GameObject ("#PUNController");
		PUNController pUNStart = gO.AddComponent<PUNController> ();
		pUNStart.StartConnect ();
	}

	public void CreateRoom(){
		// The name comes from the room count: with 2 rooms open it is "Room: 3", or the next number
		// that no listed room has.
		int id = PhotonNetwork.countOfRooms + 1;
		while (System.Array.Exists (PhotonNetwork.GetRoomList (), r => r.name == "Room: " + id)) id++;
		// IsStart starts false and is exposed to the lobby so room lists can filter on it. Rooms
		// hold at most four players.
		ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
		customProperties.Add("IsStart", false);
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.isOpen = true;
		roomOptions.isVisible = true;
		roomOptions.maxPlayers = 4;
		roomOptions.customRoomProperties = customProperties;
		roomOptions.customRoomPropertiesForLobby = new string[]{"IsStart"};
		PhotonNetwork.CreateRoom ("Room: " + id, roomOptions, TypedLobby.Default);
		RoomController.Instance.NameRoom = "Room: " + id;
	}
}
