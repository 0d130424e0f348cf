/*
 * Draws a filled editor gizmo sphere at the object's position, with radius Size and the set
 * colour.
 */
using UnityEngine;

public class DrawSphere : MonoBehaviour {
    public Color ColorGizmos;
    public float Size;

	private void OnDrawGizmos () {
        Gizmos.color =ColorGizmos;
        Gizmos.DrawSphere(transform.position, Size);
	}
}
