/*
 * Marks a spawn position: exposes the last awakened instance statically and draws a sphere gizmo
 * of radius sizeShere in the editor.
 */
using UnityEngine;

public class TankSpawnPoint : MonoBehaviour
{
    public static TankSpawnPoint Instance = null;
    public Color colorGizmos = Color.green;
    public int sizeShere = 1;

    void Awake()
    {
        Instance = this;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = colorGizmos;
        Gizmos.DrawSphere(transform.position, sizeShere);
    }
}
