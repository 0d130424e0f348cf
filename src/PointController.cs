/*
 * Treats its children, in hierarchy order, as the ordered checkpoints of a track, and exposes them
 * through a static Instance. In the editor it draws each checkpoint as a sphere and joins each one
 * to the next with a line.
 */
using UnityEngine;

public class PointController : MonoBehaviour {

    public static PointController Instance = null;

    public GameObject[] Points;

    public Color ColorPoint;

    public bool isMirror;

    void Awake()
    {
        // Points is built once, in Awake, so children added or reordered later are missing from
        // it. The gizmos, by contrast, read the live children.
        Points = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            Points[i] = transform.GetChild(i).gameObject;
        }

        Instance = this;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = ColorPoint;
        for (int i = 0; i < transform.childCount; i++)
        {
            Gizmos.DrawSphere(transform.GetChild(i).transform.position, 0.5f);
            if (i + 1 < transform.childCount)
            {
                if (transform.GetChild(i + 1) != null)
                {
                    Gizmos.DrawLine(transform.GetChild(i).transform.position, transform.GetChild(i + 1).transform.position);
                }
            }
        }

    }
}
