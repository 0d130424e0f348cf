/*
 * Draws a filled editor gizmo cube at the object's position, using the set size and colour.
 */
using UnityEngine;

public class DrawCube : MonoBehaviour {

    public Color ColorGizmos;
    public Vector3 Size;

    private void OnDrawGizmos()
    {
        Gizmos.color = ColorGizmos;
        Gizmos.DrawCube(transform.position, Size);
    }
}
