/*
 * Lays a mine that sinks 0.25 below its spawn height, then after TimeActivate seconds arms and
 * rises 0.5, ending 0.25 above that height. Only an armed mine reacts, and only to AI or Player
 * tanks. It starts the tank's TormozMine or Tormoz coroutine, shows an explosion and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class Mine : MonoBehaviour {

	public float TimeActivate = 3f;

	private bool isActive;

	public GameObject Explosion;

	private void Start()
	{
		transform.position = new Vector3 (transform.position.x, transform.position.y - 0.25f, transform.position.z);

		StartCoroutine (Activate ());
	}


	IEnumerator Activate()
	{
		yield return new WaitForSeconds (TimeActivate);

		isActive = true;

		transform.position = new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z);
	}

	private void OnTriggerEnter(Collider tank)
	{
		if (!isActive)
			return;


		if (tank.CompareTag ("TankAI")) {

				// The coroutine runs on this new object because coroutines stop when their host is
				// destroyed, and the mine is destroyed right after.
				GameObject go = new GameObject ("#MineController "+Random.Range(-1000,1000));
				
				TimerDestroy minescr = go.AddComponent<TimerDestroy> ();
				
				minescr.ActivateTimer (15f);
				minescr.StartCoroutine (tank.GetComponent<TankPhysicsAI> ().TormozMine ());
				
				
				Instantiate (Explosion, transform.position, Quaternion.identity);
				
				Destroy (gameObject);
		}else if (tank.CompareTag ("Player")) {
				

			GameObject go = new GameObject ("#MineController "+Random.Range(-1000,1000));

				TimerDestroy minescr = go.AddComponent<TimerDestroy> ();

				minescr.ActivateTimer (15f);
			minescr.StartCoroutine (tank.GetComponent<TankPhysicsController> ().Tormoz ());


			Instantiate (Explosion, transform.position, Quaternion.identity);

				Destroy (gameObject);
						
				}
	}

}
