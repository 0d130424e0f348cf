/*
 * Finish-line trigger that counts a lap for the racer crossing it and asks Map whether the race is
 * over. For the local player it also updates the lap label.
 */
using UnityEngine;

public class CheckFinish : MonoBehaviour {


    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            coll.GetComponent<TankPhysicsController>().CountCircles++;
            // Shows the lap now being started: after the first crossing CountCircles is 1 and the
            // label reads 2.
            Map.Instance.CurrentCyrcle.text = (coll.GetComponent<TankPhysicsController>().CountCircles + 1) + "";
            Map.Instance.CheckFinish(true, coll.GetComponent<TankPhysicsController>().CountCircles);
        }
        else if (coll.transform.CompareTag("OtherPlayer"))
        {
            coll.GetComponent<TankPhysicsController>().CountCircles++;
            // Only the local player's crossing updates the lap label; other racers just report
            // their count.
            Map.Instance.CheckFinish(false, coll.GetComponent<TankPhysicsController>().CountCircles);
        }
        else if (coll.transform.CompareTag("TankAI"))
        {
            coll.GetComponent<TankPhysicsAI>().CountCircles++;
            Map.Instance.CheckFinish(false, coll.GetComponent<TankPhysicsAI>().CountCircles);
        }
    }
}
