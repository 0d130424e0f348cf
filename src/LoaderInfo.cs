/*
 * Singleton holding the scene index that Loader reads before destroying it.
 */
using UnityEngine;

public class LoaderInfo : MonoBehaviour
{

    public static LoaderInfo Instance = null;

    void Awake()
    {
        Instance = this;
    }


    public int IDLevel;



}
