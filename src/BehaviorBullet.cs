/*
 * Moves the projectile forward at speedRocket units per second and raises its x Euler angle by
 * speedRotate degrees per second, so its path bends as it flies.
 */
using UnityEngine;

public class BehaviorBullet : MonoBehaviour {

    private GameObject thisGameObject;
    public float speedRocket = 100;
    public float speedFall = 10;
    public float speedRotate = 5;

	void Start () {
        thisGameObject = this.gameObject;
	}

    void Update()
    {
        thisGameObject.transform.position += transform.forward * speedRocket * Time.deltaTime;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x + Time.deltaTime * speedRotate, transform.eulerAngles.y, transform.eulerAngles.z);
    }

}
