using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Синглтон который отвечает за комнату в который мы сейчас находимся
/// </summary>
public class RoomController : MonoBehaviour {

	#region SINGLETON

	public static RoomController Instance = null;

	void Awake()
	{
		Instance = this;
	}


	#endregion SINGLETON

	public Text[] TextPlayers;

	public Button ButtonStartRace;

	public string NameRoom;


	public GameObject[] Maps;

	public int SelectedMap;




	/// <summary>
	/// Maps array index 0..3 becomes level id 1..4 (e.g. SelectedMap 2 gives 3). Any other index
	/// returns 0.
	/// </summary>
	public int GetLevelID()
	{
		int id = 0;
		switch(SelectedMap)
		{
		case 0:
			id = 1;
			break;
		case 1:
			id = 2;
			break;
		case 2:
			id = 3;
			break;
		case 3:
			id = 4;
			break;
		}

		return id;
	}





	/// <summary>
	/// Обновляем данные игроков в комнате
	/// </summary>
	public void RefreshUI()
	{

		Room room = PhotonNetwork.room;


		if (room == null)
			return;

		int count = room.playerCount;
		Debug.Log(count);
		// Slots are filled in order, not per player. With 2 players and 4 slots the text reads
		// "Player", "Player", "-----", "-----".
		for (int i = 0; i < TextPlayers.Length; i++) 
		{
			if(count > 0)
			{
				TextPlayers[i].text = "Player";
				count--;
			}else{
				TextPlayers[i].text = "-----";
			}
		}
	}



	/// <summary>
	/// Утстановка карты,(доступно только тому кто мастер клиент)
	/// </summary>
	/// <param name="value">Индекс карты в массиве Maps</param>
	public void SelectMap(int value)
	{
		if (!PhotonNetwork.isMasterClient)
			return;

		// The RPC targets All, so the master also applies the map through SetMap, like every other
		// client.
		Play.Instance.PhotonView.RPC ("SetMap",PhotonTargets.All,value);
	}


	public void RefreshUIMaps()
	{
		for (int i = 0; i < Maps.Length; i++) 
		{
			if(i == SelectedMap)
			{
				Maps [i].transform.GetChild (0).gameObject.SetActive (true);
				continue;
			}

			Maps[i].transform.GetChild (0).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Установить карту для конкретного игрока в комнате
	/// </summary>
	public void SendRPCSetMap(int value,PhotonPlayer pl)
	{
		// Sends the current map to a single player only, so one client can be brought in line
		// without re-sending to the room.
		Play.Instance.PhotonView.RPC("SetMap", pl, value);
	}

	[PunRPC]
	public void RefreshDataPlayerInRoom()
	{
		RefreshUI ();
	}

	[PunRPC]
	public void SetMap(int i)
	{
		this.SelectedMap = i;

		RefreshUIMaps ();
	}

	[PunRPC]
	public void LoadLevel(int id)
	{
		// RacersTable finds this object by the exact name "#CountRacers" after the scene loads, so
		// the name must not change.
		GameObject go = new GameObject ("#CountRacers");

		CountRacers countRacers = go.AddComponent<CountRacers> ();

		// The player count is fixed here, at load time. Anyone who joins later is not counted.
		countRacers.count = PhotonNetwork.room.playerCount;


		// Without this the object would be destroyed by the level load before RacersTable could
		// read it.
		DontDestroyOnLoad (go);

		C_Loader.Instance.LoadLevel (id);
	}


}
