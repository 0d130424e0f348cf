/*
 * A pickup carrying a random power type. A Player tank stores the power in HavePower and refreshes
 * the power button. An AI tank uses it at once through the matching activate method. An
 * OtherPlayer contact only removes the pickup locally, and other tags leave it in place.
 */
using UnityEngine;

public class PowerTrigger : MonoBehaviour {

	public Types Type;


	public GameObject PowerPoint;

	public enum Types
	{
		Guard,
		Boost,
		Mines,
		AutoRocket


	}


	
	private void Start()
	{
		// Spawn also calls SetRandomType right after instantiation, and this later draw in Start
		// replaces that value.
		SetRandomType ();
	}
	
	public void SetRandomType()
	{
		// The int overload excludes the upper bound, so index is 0–3 and each value picks one
		// type. The mapping does not follow enum order.
		int index = Random.Range (0, 4);
		
		switch (index) {
		case 0:
			Type = Types.Boost;
			break;
		case 1:
			Type = Types.Guard;
			break;
		case 2:
			Type = Types.Mines;
			break;
		case 3:
			Type = Types.AutoRocket;
			break;
		}
		
		
	}
	
	private void OnTriggerEnter(Collider c)
	{
		if(c.CompareTag("Player"))
		{
			switch(Type)
			{
			case Types.Guard:
				
				c.GetComponent<TankPhysicsController>().HavePower = TankPhysicsController.Powers.Guard;
				
				break;
			case Types.Boost:
				
				c.GetComponent<TankPhysicsController>().HavePower = TankPhysicsController.Powers.Boost;
				
				break;
			case Types.Mines:
				
				c.GetComponent<TankPhysicsController>().HavePower = TankPhysicsController.Powers.Mines;
				
				break;
			case Types.AutoRocket:
				
				
				c.GetComponent<TankPhysicsController>().HavePower = TankPhysicsController.Powers.AutoRocket;
				
				break;
			}
			
			Map.Instance.RefreshPowerButton();
			
			Destroy(gameObject);
		}else if(c.CompareTag("TankAI"))
		{
			switch(Type)
			{
			case Types.Guard:
				

				c.GetComponent<TankPhysicsAI>().GuardActivate();				
				
				break;
			case Types.Boost:
				
				c.GetComponent<TankPhysicsAI>().BoostSpeedActivate();
				
				break;
			case Types.Mines:
				
				c.GetComponent<TankPhysicsAI>().MinesActivate();
				
				break;
			case Types.AutoRocket:
				
				
				c.GetComponent<TankPhysicsAI>().AutoRocketActivate();
				
				break;
			}

			
			Destroy(gameObject);

		}else if(c.CompareTag("OtherPlayer"))
		{
			
			Destroy(gameObject);
			
		}
	}
	
}
