using UnityEngine;

/// <summary>
/// Spawn location marker; isFree starts true and only changes when other code sets it.
/// </summary>
public class PointSpawn : MonoBehaviour {
    public bool isFree = true;
}
