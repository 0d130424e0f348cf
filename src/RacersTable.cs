/*
 * Runs the race countdown and standings. Once Racers holds the expected count (4 offline, or the
 * room's player count carried over by the #CountRacers object), Update hides the wait canvas,
 * colours the bots once and counts down on TextDelay. At zero every racer's engine and shooting
 * are enabled. On the master or offline, the first pickups are also placed. Standing queries
 * compare points first, then distance to each racer's next checkpoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RacersTable : MonoBehaviour {


	private bool isNotStartRace = true;
	public float TimeDelayStart = 3f;
	public float TimeDownDelayStart;

	public Text TextDelay;

	public List<Racer> Racers = new List<Racer>();

	#region SINGLETON
	
	public static RacersTable Instance = null;
	
	void Awake()
	{
		TimeDownDelayStart = TimeDelayStart;

		Instance = this;
	}
	#endregion

	public Material Red;
	public Material Green;
	public Material Blue;
	public Material Purple;

	/// <summary>
	/// SetMaterials puts the player's colour first, marked unavailable, and leaves the other three
	/// free for bots.
	/// </summary>
	public MaterialAvailable[] materials = new MaterialAvailable[4];



	/// <summary>
	/// Only set in a room. Offline GetMaxRacers returns 4 instead.
	/// </summary>
	private int countRacers = -1;

	public int lastNum;
	

	private void Start()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
			countRacers = GameObject.Find ("#CountRacers").GetComponent<CountRacers> ().count;
			DestroyObject (GameObject.Find ("#CountRacers"));
		}
		StartCoroutine (DelayStart ());
	}

	IEnumerator DelayStart()
	{

		// Waits frames before showing the countdown text. Ads are shown only outside a room.
		yield return new WaitForEndOfFrame ();
		TextDelay.gameObject.SetActive (true);
		yield return new WaitForEndOfFrame ();
			
		if(PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
		{
			AdvertiseService.Instance.ShowNonSkipableAds ();	
		}
	}

	private void SetMaterials()
	{
		// TankID 1–4 picks the player's colour (Red, Blue, Green, Purple). That colour goes at
		// index 0, unavailable, so no bot shares it. Other IDs leave the array unchanged.
		switch (C_TankEquip.Instance.TankID) {
		case 1:
			materials [0] = new MaterialAvailable (Red,false);
			materials [1] = new MaterialAvailable (Blue,true);
			materials [2] = new MaterialAvailable (Green,true);
			materials [3] = new MaterialAvailable (Purple,true);
			break;
		case 2:
			materials [0] = new MaterialAvailable (Blue,false);
			materials [1] = new MaterialAvailable (Red,true);
			materials [2] = new MaterialAvailable (Green,true);
			materials [3] = new MaterialAvailable (Purple,true);
			break;
		case 3:
			materials [0] = new MaterialAvailable (Green,false);
			materials [1] = new MaterialAvailable (Red,true);
			materials [2] = new MaterialAvailable (Blue,true);
			materials [3] = new MaterialAvailable (Purple,true);
			break;
		case 4:
			materials [0] = new MaterialAvailable (Purple,false);
			materials [1] = new MaterialAvailable (Red,true);
			materials [2] = new MaterialAvailable (Blue,true);
			materials [3] = new MaterialAvailable (Green,true);
			break;
		}
	}


	private void Update()
	{
		
		if(Racers.Count == GetMaxRacers())
		{
			if (CanvasWait.activeSelf) {
				CanvasWait.SetActive(false);
			}

			// botsIsColors makes colouring run once, though Update gets here every frame after all
			// racers join.
			if (!botsIsColors) {
				SetMaterials();
				SetColorBots ();

				
				botsIsColors = true;
			}
			
			if(isNotStartRace)
			{
				
				
				TimeDownDelayStart-=Time.deltaTime;
				
				// The cast truncates toward zero. From 3 s, 2.9 shows "2", and any value under 1 s
				// gives 0, which starts the race.
				HandlerText((int)TimeDownDelayStart);
				
			}
			
			Map.Instance.RefreshNumPointPlayer();
		}
	}

	public GameObject CanvasWait;

	private int GetMaxRacers()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
			return countRacers;
		} else if(PhotonNetwork.offlineMode || !PhotonNetwork.inRoom) {
			return 4;
		}
		return 4;
	}

	private bool botsIsColors;

	public void SetColorBots()
	{
		for(int i = 0; i < Racers.Count; i++)
		{
			if(Racers[i].go.CompareTag("TankAI"))
			{
				// Each AI racer takes the first still-available material and marks it taken.
				// Offline with three bots they get the three non-player colours in array order.
				for( int j = 0; j < materials.Length; j++)
				{
					if(materials[j].Available)
					{
						Racers [i].go.GetComponent<TankPhysicsAI> ().SetMaterialTank (materials [j].Material);



						materials[j].Available = false;
						break;
					}
				}
				
			}

		}
	}
	
	private void HandlerText(int value)
	{
		switch (value) {
		case 3:
			TextDelay.GetComponent<Text>().text = "3";
			break;
		case 2:
			TextDelay.GetComponent<Text>().text = "2";
			break;
		case 1:
			TextDelay.GetComponent<Text>().text = "1";
			break;
		case 0:
			TextDelay.GetComponent<Text>().text = "GO!";

			// Clearing isNotStartRace stops Update calling here again, so StartRace and the power
			// spawn run once.
			StartRace();
			
			
			isNotStartRace = false;
			StartCoroutine(TurnOffTextDelay());
			break;
		}
	}

	IEnumerator TurnOffTextDelay()
	{


		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
			if(PhotonNetwork.isMasterClient)
			{
				// Resetting the timer puts the next respawn a full TimeRespawnPowers away.
				// GetPoins must fill the point list before Spawn reads it.
				PowerPointsController.Instance.TimeDownRespawnPowers = PowerPointsController.Instance.TimeRespawnPowers;

				PowerPointsController.Instance.GetPoins ();
				
				PowerPointsController.Instance.Spawn ();
			}
		}else if (PhotonNetwork.offlineMode || !PhotonNetwork.inRoom) {
			PowerPointsController.Instance.TimeDownRespawnPowers = PowerPointsController.Instance.TimeRespawnPowers;

			PowerPointsController.Instance.GetPoins ();
			
			PowerPointsController.Instance.Spawn ();
		}

		yield return new WaitForSeconds(1f);



		TextDelay.gameObject.SetActive(false);
	}
	
	private void StartRace()
	{
		
		for(int i = 0; i < Racers.Count; i++)
		{
			if(Racers[i].go != null)
			{
				if(Racers[i].go.CompareTag("TankAI"))
				{
					Racers[i].go.GetComponent<TankPhysicsAI>().EngineWork = true;
					Racers[i].go.GetComponent<TankAIShooting>().canShoot = true;
				}else if(Racers[i].go.CompareTag("Player"))
				{
					
					Racers[i].go.GetComponent<TankPhysicsController>().EngineWork = true;
					Racers[i].go.GetComponent<TankPhysicsController>().canShoot = true;
				}
			}
		}
	}
	
	public void AddPointMe(GameObject me)
	{
		
		for(int i = 0; i < Racers.Count; i++)
		{
			
			if(Racers[i].go == me)
			{
				
				
				// Every matching entry gains a point. With no match nothing changes.
				Racers[i].point++;
			}
		}
		
		
	}



	public int GetKeyPlayer()
	{
		for(int i = 0; i < Racers.Count; i++)
		{
			if(Racers[i].go.CompareTag("Player"))
				return i;
		}
		return -1;
	}



	public float GetDistance(GameObject g1,GameObject g2)
	{
		// Heights are zeroed so distance is measured on the ground plane only.
		Vector3 g1Pos = GetYNullVector (g1.transform.position);
		Vector3 g2Pos = GetYNullVector (g2.transform.position);
		return Vector3.Distance (g1Pos, g2Pos);
	}


	public Vector3 GetYNullVector(Vector3 source)
	{
		return new Vector3 (source.x,0f,source.z);
	}


	public int GetNumPointPlayer(int keyPlayer)
	{
		List<Inter2> racerPoints = new List<Inter2> ();

		float distanceToPoint = 0f;
		int playerIndex = 0;
		
		for (int i = 0; i < Racers.Count; i++) {
			if(Racers[i].go.CompareTag("Player"))
			{

				distanceToPoint = GetDistance(Racers[i].go,Map.Instance.PointController.Points[Racers[i].go.GetComponent<TankPhysicsController>().NumCurrentPoint + 1]);

				playerIndex = i;
			}
			


			// Each entry pairs the racer's index, read back through x to index Racers, with its
			// points, compared through y.
			racerPoints.Add (new Inter2(i,Racers [i].point));
		}
			

		// Position starts at last place and moves up one for each rival beaten: one with fewer
		// points, or equal points and farther from its next checkpoint. Example: with 4 racers,
		// the player on 5 points and rivals on 3, 5 (farther) and 7, the result is 4 - 1 - 1 = 2.
		int num = GetMaxRacers ();
		

		for(int i = 0; i < racerPoints.Count; i++)
		{
			



			if(i != playerIndex)
			{
				
				
				
				if(racerPoints[i].y < racerPoints[playerIndex].y)
				{
					num--;
					
				}else if(racerPoints[i].y == racerPoints[playerIndex].y)
				{
					float myDistance = 0;


					// Offline the rivals are AI tanks and online they are player controllers, so
					// the checkpoint index is read from the matching component.
					if(PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
					{
						myDistance = GetDistance(Racers[racerPoints[i].x].go,Map.Instance.PointController.Points[Racers[racerPoints[i].x].go.GetComponent<TankPhysicsAI>().NumCurrentPoint + 1]);
					}else if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
						myDistance = GetDistance(Racers[racerPoints[i].x].go,Map.Instance.PointController.Points[Racers[racerPoints[i].x].go.GetComponent<TankPhysicsController>().NumCurrentPoint + 1]);
					}
					if(myDistance > distanceToPoint)
						num--;
				}
			}
		}
		

		return num;
	}



	public int GetKeyRacer(GameObject racer)
	{
		// Returns 0 when racer is absent, the same as the first entry.
		int key = 0;
		for(int i = 0; i < Racers.Count; i++)
		{
			if(Racers[i].go == racer)
			{
				key = i;
				break;
			}
		}

		return key;
	}
	

	

}
