/*
 * Resolves a player bullet's trigger hits. The hit collider's tag picks what happens: an AI tank
 * shows a coin reward and is slowed, the local player is slowed only in an online room, and
 * another networked player shows a coin reward. Each handled hit ends in DeadBullet, which spawns
 * an explosion and destroys the bullet. PhotonView ownership decides which client acts on a hit.
 */
using UnityEngine;


public class BulletPlayer : MonoBehaviour
{

    public PhotonView PhotonView;
    public GameObject Explosion;

    public int GetRandomMoneyShoot()
    {
        int maxRand = 6;
        int minRand = 2;
        // The int overload of Random.Range excludes its maximum, so the reward is 2, 3, 4 or 5.
        return Random.Range(minRand, maxRand);
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("TankAI"))
        {

            int countMoney = GetRandomMoneyShoot();

            coll.GetComponent<TankPhysicsAI>().MakeCoinText(countMoney);
            // Tormoz is started on the tank's own component, so the slowdown coroutine runs on
            // that tank.
            coll.GetComponent<TankPhysicsAI>().StartCoroutine(coll.GetComponent<TankPhysicsAI>().Tormoz());
            DeadBullet();
            return;
        }
        else if (coll.transform.CompareTag("Player"))
        {
            // Offline or outside a room, a hit on the local "Player" tank does nothing.
            if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
            {
                // The shooter's own client ignores the hit; the slowdown is applied only on the
                // other clients, to their local tank.
                if (PhotonView.isMine) return;
                coll.GetComponent<TankPhysicsController>().StartCoroutine(coll.GetComponent<TankPhysicsController>().Tormoz());
                DeadBullet();
            }
        }
        else if (coll.transform.CompareTag("OtherPlayer"))
        {
            // Only the client that owns the bullet shows the reward for hitting another player.
            if (!PhotonView.isMine) return;
            int countMoney = GetRandomMoneyShoot();
            coll.GetComponent<TankPhysicsController>().MakeCoinText(countMoney);
            DeadBullet();
        }

    }

    void DeadBullet()
    {

        // The two conditions are exact complements, so exactly one branch runs. Online, the
        // explosion is created through PhotonNetwork by resource name; otherwise the local
        // Explosion prefab is used.
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            PhotonNetwork.Instantiate("Explosion", transform.position, Quaternion.identity, 0);
            Destroy(gameObject);
        }
        else if (PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
        {
            Instantiate(Explosion, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

}
