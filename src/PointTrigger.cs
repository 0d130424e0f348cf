/*
 * Sits on one of the PointController's checkpoints and finds its own index at Start. When a racer
 * enters, it compares that index with the racer's NumCurrentPoint counter. A new checkpoint
 * reports progress to RacersTable and advances the counter, and for the player, touching the
 * checkpoint just before the counter puts the tank back at the counter's checkpoint.
 */
using UnityEngine;

public class PointTrigger : MonoBehaviour
{
    public PointController PointController;

    public int NumPoint;

    // Use this for initialization
    void Start()
    {
        FindNumPoint();
    }

    void FindNumPoint()
    {
        // Points is filled in PointController's Awake, which for objects present at scene load
        // runs before this Start. If this object is not among the points, NumPoint keeps its
        // Inspector value.
        for (int i = 0; i < PointController.Points.Length; i++)
        {
            if (PointController.Points[i].gameObject == gameObject)
            {
                NumPoint = i;
                return;
            }
        }
    }

    int GetPreviousPoint(int input)
    {
        // Any value of -1 or less becomes the last index, and a value past the end becomes -1. For
        // example, with 5 points, -1 becomes 4.
        if (input <= -1)
        {
            input = PointController.Points.Length - 1;
        }
        else if (input >= PointController.Points.Length)
        {
            input = -1;
        }

        return input;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            // A counter of -1 stands for the last checkpoint, which GetPreviousPoint wraps it to.
            int current = GetPreviousPoint(coll.gameObject.GetComponent<TankPhysicsController>().NumCurrentPoint);
            // Example with 5 points and a counter of 2: current is 2 and prevP is 1. Touching
            // point 1 returns the player to point 2, touching point 2 does nothing, and touching
            // any other point counts. With a counter of 0, prevP wraps to 4.
            int prevP = GetPreviousPoint(current - 1);
            Debug.Log(prevP);
            if (NumPoint == prevP)
            {
                // Velocity is zeroed before the tank is moved, so it does not keep the speed it
                // was driving backward with.
                coll.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                coll.transform.position = PointController.Points[current].transform.position;
                coll.transform.rotation = PointController.Points[current].transform.rotation;
            }
            else
            {
                if (current != NumPoint)
                {
                    RacersTable.Instance.AddPointMe(coll.gameObject);
                    // The counter wraps to -1 one step before the last index. With 5 points it
                    // runs 0, 1, 2, 3, then -1 (standing for point 4), then 0 again.
                    if (coll.GetComponent<TankPhysicsController>().NumCurrentPoint + 1 >= PointController.Points.Length - 1)
                    {
                        coll.GetComponent<TankPhysicsController>().NumCurrentPoint = -1;
                    }
                    else
                    {
                        coll.GetComponent<TankPhysicsController>().NumCurrentPoint += 1;
                    }
                }
            }
        }
        else if (coll.transform.CompareTag("TankAI"))
        {
            // AI tanks and OtherPlayer racers are compared raw, with no wrapping and no backward
            // check. Any checkpoint other than the one equal to their counter is counted, and with
            // a counter of -1 every checkpoint counts.
            if (coll.GetComponent<TankPhysicsAI>().NumCurrentPoint != NumPoint)
            {
                RacersTable.Instance.AddPointMe(coll.gameObject);

                if (coll.GetComponent<TankPhysicsAI>().NumCurrentPoint + 1 >= PointController.Points.Length - 1)
                {
                    coll.GetComponent<TankPhysicsAI>().NumCurrentPoint = -1;
                }
                else
                {
                    coll.GetComponent<TankPhysicsAI>().NumCurrentPoint++;
                }
            }
        }
        else if (coll.transform.CompareTag("OtherPlayer"))
        {
            if (coll.GetComponent<TankPhysicsController>().NumCurrentPoint != NumPoint)
            {
                RacersTable.Instance.AddPointMe(coll.gameObject);
                if (coll.GetComponent<TankPhysicsController>().NumCurrentPoint + 1 >= PointController.Points.Length - 1)
                {
                    coll.GetComponent<TankPhysicsController>().NumCurrentPoint = -1;
                }
                else
                {
                    coll.GetComponent<TankPhysicsController>().NumCurrentPoint += 1;
                }
            }
        }
    }
}
