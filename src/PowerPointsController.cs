/*
 * Keeps one power pickup on each child point of this object and replaces the whole set every
 * TimeRespawnPowers seconds. Only the master client, or a game outside a room, runs the timer and
 * spawns pickups. Instance is set in Awake so RacersTable can reset the timer and start the first
 * spawn.
 */
using UnityEngine;

public class PowerPointsController : MonoBehaviour {


	#region SINGLETON
	
	public static PowerPointsController Instance = null;
	
	void Awake()
	{
		Instance = this;
	}


	#endregion



	public float TimeRespawnPowers = 20f;

	public float TimeDownRespawnPowers;

	public bool isMirror;

	public GameObject Power;

	public GameObject[] points;




	public void Respawn()
	{
		// Clearing before spawning leaves each point with a single fresh pickup.
		ClearPowers ();
		Spawn ();
	}

	private void Start()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !PhotonNetwork.isMasterClient)
			return;
		
	}
	
	private void Update()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !PhotonNetwork.isMasterClient)
			return;

		TimeDownRespawnPowers -= Time.deltaTime;
		
		if (TimeDownRespawnPowers <= 0f) {
			Respawn ();	
			
			TimeDownRespawnPowers = TimeRespawnPowers;
		}
		
	}

	public void GetPoins()
	{
		// Points follow the children's hierarchy order.
		points = new GameObject[transform.childCount];

		for (int i = 0; i < transform.childCount; i++) {
			points [i] = transform.GetChild (i).gameObject;
		}
	}


	public void Spawn()
	{
		for (int i = 0; i < points.Length; i++) 
		{


			// In a room the pickup is created through PhotonNetwork by resource name so other
			// clients get it too. Offline the Power prefab is cloned instead. Either way the
			// pickup and point are linked both ways, and ClearPowers follows the point's link.
			if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
				GameObject go = PhotonNetwork.Instantiate("Power",points[i].transform.position,Quaternion.identity,0);
				
				go.GetComponent<PowerTrigger>().SetRandomType();
				go.GetComponent<PowerTrigger>().PowerPoint = points[i].gameObject;
				points[i].GetComponent<PowerPoint>().PowerTrigger = go;
			}else{
				GameObject go = Instantiate(Power,points[i].transform.position,Quaternion.identity);
				
				go.GetComponent<PowerTrigger>().SetRandomType();
				go.GetComponent<PowerTrigger>().PowerPoint = points[i].gameObject;
				points[i].GetComponent<PowerPoint>().PowerTrigger = go;
			}

		
		}
	}


	public void ClearPowers()
	{
		for (int i = 0; i < points.Length; i++) 
		{
			if(points[i].GetComponent<PowerPoint>().PowerTrigger != null)
			{
			PhotonNetwork.Destroy(points[i].GetComponent<PowerPoint>().PowerTrigger);
			}
		}
	} 








}
