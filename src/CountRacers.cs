/*
 * Holds a single public racer count with no logic.
 */
using UnityEngine;

public class CountRacers : MonoBehaviour
{
    public int count;
}
