/*
 * Camera that stays a fixed horizontal distance behind its target and eases toward the target's
 * yaw and raised height each physics step, then looks at it. Until a target exists it adopts
 * TankPhysicsController.Instance and starts following on the next step. ShootCamera instead places
 * the camera at the tank's shooting point and turns it toward the shooting target.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour 
{
	[SerializeField]
	private Transform target;
	
	[SerializeField]
	private float rotationDamping;
	
	[SerializeField]
	private float heightDamping;
	
	[SerializeField]
	private float distance = 10.0f;
	[SerializeField]
	private float height = 5.0f;
	


	public float SpeedCameraShoot = 15f;

	private void Start()
	{
	
	}

	private void ControllCamera()
	{

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damping times deltaTime is the lerp fraction. For example, damping 2 at 0.02 s closes 4%
		// of the gap per step. LerpAngle takes the short way across 360.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		// Position is rebuilt from the target each step, so only yaw and height lag while the
		// horizontal distance stays exact.
		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		transform.LookAt(target);
	}

	private void ShootCamera()
	{
		transform.position = TankPhysicsController.Instance.PointCameraShoot.transform.position;
		
		Vector3 targetPos = TankPhysicsController.Instance.PointCameraTarget.transform.position;
		Quaternion targetRot = Quaternion.LookRotation (targetPos - transform.position,Vector3.up);
		transform.rotation = Quaternion.Slerp (transform.rotation, targetRot, Time.deltaTime * SpeedCameraShoot);


		// Pitch is cleared so the shooting view stays level.
		transform.eulerAngles = new Vector3 (0f, transform.eulerAngles.y, transform.eulerAngles.z);
	}

	void FixedUpdate()
	{
		if (!target) 
		{
			if(TankPhysicsController.Instance != null)
			{
				target = TankPhysicsController.Instance.transform;
			}

			return;
		}
		 ControllCamera ();
	
	}

}   
