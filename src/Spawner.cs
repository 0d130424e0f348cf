using UnityEngine;
using System.Collections;

public class Spawner : MonoBehaviour {


	public GameObject CanvasWait;

	private bool masterIsLoaded;

	private bool tankSpawned;
	

	private void Start () 
	{
	
		CanvasWait.SetActive (true);

		StartCoroutine (DelayStart ());
	}

	/// <summary>
	/// Only the master runs this. After 0.5 s it tells every client its scene is ready, buffered
	/// so that a client loading later gets it too. Other clients ask for a start point only after
	/// that.
	/// </summary>
	IEnumerator DelayStart()
	{
		if(PhotonNetwork.isMasterClient)
		{
			yield return new WaitForSeconds(0.5f);
			GetComponent<PhotonView> ().RPC ("MasterLoaded", PhotonTargets.AllBuffered);
		}
	}

	private void Update()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
			if (!masterIsLoaded)
				return;

			if (tankSpawned)
				return;

			// Start points are handed out only by the master, so two tanks never pick the same
			// point locally.
			GetComponent<PhotonView> ().RPC ("SendRequestFreePoint", PhotonNetwork.masterClient,PhotonNetwork.player);


			// Set straight away so the request goes out once, not every frame.
			tankSpawned = true;

			CanvasWait.SetActive (false);
		}else{
			if (tankSpawned)
				return;
			
			// Offline there is no master to ask, so the tank spawns directly.
			Map.Instance.Spawn();
			tankSpawned = true;
			CanvasWait.SetActive (false);
			
		}
	}

	[PunRPC]
	public void MasterLoaded()
	{

		masterIsLoaded = true;
	}

	[PunRPC]
	public void SendRequestFreePoint(PhotonPlayer pl)
	{
		// Runs on the master, which alone holds the free-point state.
		int point = Map.Instance.GetFreePoint ();

		GetComponent<PhotonView> ().RPC ("ResponceRequestFreePoint", pl, point);
	}

	[PunRPC]
	public void ResponceRequestFreePoint(int point)
	{
		Map.Instance.SpawnMeMethod (point);
	}

}
