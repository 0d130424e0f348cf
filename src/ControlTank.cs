/*
 * Turns the left and right steering buttons into one axis: each frame axisX becomes -powerPress,
 * +powerPress, or 0 when both or neither are held. TankPhysicsController multiplies its SteerAngle
 * by axisX, so powerPress 0.5 with SteerAngle 30 steers 15 degrees.
 */
using UnityEngine;

public class ControlTank : MonoBehaviour
{
    public static ControlTank Instance = null;

    public float axisX;
    public bool TurnLeft, TurnRight;

    public float powerPress = 0.5f;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (TurnLeft && !TurnRight)
        {
            axisX = -powerPress;
        }
        else if (!TurnLeft && TurnRight)
        {
            axisX = powerPress;
        }
        else
        {
            axisX = 0;
        }
    }


    public void Left(bool value)
    {
        TurnLeft = value;
    }

    public void Right(bool value)
    {
        TurnRight = value;
    }

    
}
