/*
 * Static helper that returns the first float minus the second, so 5 and 3 give 2.
 */
using UnityEngine;

public class Delta : MonoBehaviour {
	public static float DeltaFloat(float value1, float value2){
		return value1 - value2;
	}
}
