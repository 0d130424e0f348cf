/*
 * Destroys its GameObject a set number of seconds after ActivateTimer is called. Start makes that
 * call with Timer when ActivateIsStart is set.
 */
using UnityEngine;
using System.Collections;

public class TimerDestroy : MonoBehaviour {
    public float Timer;
    public bool ActivateIsStart;

	void Start () {
        if (ActivateIsStart)
        {
            ActivateTimer(Timer);
        }
	}

    public void ActivateTimer(float time)
    {
				StartCoroutine (Destroy (time));
    }

    IEnumerator Destroy(float time)
    {
				yield return new WaitForSeconds (time);
				Destroy (gameObject);
    }
}
