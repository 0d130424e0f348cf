/*
 * Drives a homing rocket. After an arming delay it turns off gravity, flies forward at constant
 * speed and steers toward Target, or upward when there is none, until its lifetime ends or it hits
 * a tank. A hit on any tank other than Creater starts that tank's Tormoz coroutine, spawns
 * Explosion and removes the rocket. In a networked room only the owner's copy runs this logic.
 */
using UnityEngine;

public class AutoRocket : MonoBehaviour {



	public GameObject Creater;
	public GameObject Target;
	public GameObject Explosion;

	

	public float TimeActivate = 1f;
	private float TimeDownActivate;

	public float SpeedRocket = 50f;
	public float SpeedRotationRocket = 100f;

	public float TimeExplosion = 20f;
	private float TimeDownExplosion;

	private bool isActivate;

	private GameObject thisGameObject;

	public PhotonView PhotonView;

	private void Start()
	{
		// Start, Update and OnTriggerEnter each return early on non-owners, so only the owner
		// times, steers and detonates the rocket.
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !this.PhotonView.isMine)
			return;
		
		thisGameObject = gameObject;
		TimeDownActivate = TimeActivate;
		TimeDownExplosion = TimeExplosion;
	}

	private void Update()
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !this.PhotonView.isMine)
			return;
		

		// The lifetime countdown starts only after arming ends, so by default the rocket lasts 1 +
		// 20 = 21 s.
		if (!isActivate) {
			TimeDownActivate -= Time.deltaTime;
			if(TimeDownActivate <= 0f)
			{
				GetComponent<Rigidbody>().useGravity = false;
				isActivate = true;
					
			}
		}else{
			TimeDownExplosion -= Time.deltaTime;

			if(TimeDownExplosion <= 0f)
			{


				Destroy(gameObject);
			}
		}

		if (Target != null && isActivate) {
			thisGameObject.transform.position += transform.forward * SpeedRocket * Time.deltaTime;
			
			Vector3 targetPos = Target.transform.position;
			Quaternion targetRot = Quaternion.LookRotation (targetPos - transform.position,Vector3.up);
			transform.rotation = Quaternion.Slerp (transform.rotation, targetRot, Time.deltaTime * SpeedRotationRocket);
		}else{
			// Reached while arming and whenever Target is null. The rocket keeps moving and turns
			// toward a point straight above it at 0.005 of the homing turn rate.
			thisGameObject.transform.position += transform.forward * SpeedRocket * Time.deltaTime;
			
			Vector3 targetPos = new Vector3 (transform.position.x,1000,transform.position.z);
			Quaternion targetRot = Quaternion.LookRotation (targetPos - transform.position,Vector3.up);
			transform.rotation = Quaternion.Lerp (transform.rotation, targetRot, Time.deltaTime * SpeedRotationRocket * 0.005f);
		}
	}

	private void OnTriggerEnter(Collider coll)
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !this.PhotonView.isMine)
			return;
		
		if (coll.transform.CompareTag ("Player")) {


				if (Creater != coll.gameObject) {
				
					coll.GetComponent<TankPhysicsController> ().StartCoroutine (coll.GetComponent<TankPhysicsController> ().Tormoz ());
					Instantiate (Explosion, transform.position, Quaternion.identity);
					Destroy (gameObject);
				
				}
		} else if (coll.transform.CompareTag ("OtherPlayer")) {
			// PhotonNetwork.Destroy removes the networked rocket for every client here, where the
			// other branches destroy it locally.
			if (Creater != coll.gameObject) {

				coll.GetComponent<TankPhysicsController> ().StartCoroutine (coll.GetComponent<TankPhysicsController> ().Tormoz ());
				Instantiate (Explosion, transform.position, Quaternion.identity);
				PhotonNetwork.Destroy (gameObject);

			}
		} else if (coll.transform.CompareTag ("TankAI")) {
				
						if (Creater != coll.gameObject) {
								coll.GetComponent<TankPhysicsAI> ().StartCoroutine (coll.GetComponent<TankPhysicsAI> ().Tormoz ());
								Instantiate (Explosion, transform.position, Quaternion.identity);
								Destroy (gameObject);
				
						}
				}
	}

}
