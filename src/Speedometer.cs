/*
 * Rotates a needle to show the local tank's speed. SpeedTank, capped at 100, maps to a z angle of
 * 90 - 180 × speed/100, so 0 gives 90, 50 gives 0, and 100 or more gives -90.
 */
using UnityEngine;

public class Speedometer : MonoBehaviour {
    TankPhysicsController TankPhysicsController;
    public RectTransform point;
    public float SpeedDamping = 5;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(TankPhysicsController == null)
        {
            TankPhysicsController = TankPhysicsController.Instance;
            return;
        }
        float needSpeed = GetCurrentSpeed(TankPhysicsController.Instance.SpeedTank) / 100;
        point.localEulerAngles = new Vector3(point.localEulerAngles.x, point.localEulerAngles.y, 90- 180 * needSpeed);
    }


    float GetCurrentSpeed(float sourceSpeed)
    {
        float newSpeed = sourceSpeed;
        if (sourceSpeed >= 100)
            newSpeed = 100;
        return newSpeed;
    }
}
