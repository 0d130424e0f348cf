/*
 * Runs a projectile's life. When it touches a player or an AI tank, it starts that tank's Tormoz
 * coroutine, unless a player is guarding, and then spends itself in an explosion. After 25 seconds
 * it explodes and destroys itself in every case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletAI : MonoBehaviour {

    public GameObject Explosion;
    /// <summary>
    /// The tank that fired. An AI tank equal to it is skipped, so a shot never affects its shooter.
    /// </summary>
    public GameObject Creator;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Dead());
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            // A guarding player is not slowed, but the bullet is still spent.
            if (coll.GetComponent<TankPhysicsController>().isGuard == false)
            {
                // Tormoz runs as a coroutine on this bullet, so it keeps going only while this
                // object stays alive.
                StartCoroutine(coll.GetComponent<TankPhysicsController>().Tormoz());
                DeadBullet();
            }
            else
            {
                DeadBullet();
            } 
        }
        else if(coll.transform.CompareTag("TankAI"))
        {
            if (coll.transform.gameObject != Creator)
            {
                StartCoroutine(coll.GetComponent<TankPhysicsAI>().Tormoz());
                DeadBullet();
            }

        }
    }

    void DeadBullet()
    {
        GameObject go = Instantiate(Explosion, transform.position, Quaternion.identity);
        TimerDestroy TD = go.AddComponent<TimerDestroy>();
        TD.ActivateTimer(3);
        // DeadBullet hides only the children and leaves this object active. Coroutines started
        // here, including the Tormoz calls and the Dead timer, keep running until Dead destroys
        // the object.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    IEnumerator Dead()
    {
        yield return new WaitForSeconds(25);
        GameObject explosion = Instantiate(Explosion, transform.position, Quaternion.identity);
        TimerDestroy tD = explosion.AddComponent<TimerDestroy>();
        tD.ActivateTimer(3);
        Destroy(transform.gameObject);
    }
}
