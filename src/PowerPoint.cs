/*
 * Marks a spawn point and holds the pickup currently spawned there.
 */
using UnityEngine;

public class PowerPoint : MonoBehaviour {


	public GameObject PowerTrigger;


}
