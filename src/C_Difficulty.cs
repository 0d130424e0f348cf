/*
 * Keeps the chosen difficulty in a static Instance, which the AI shooting code reads.
 */
using UnityEngine;

public class C_Difficulty : MonoBehaviour
{
    public enum Difficultys {Easy, Normal, Hard};
    public Difficultys Difficulty;

    public static C_Difficulty Instance = null;
    void Awake()
    {
        Instance = this;
    }
}
