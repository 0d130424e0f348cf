/*
 * Sets up the shared managers. For each of six singleton components whose static Instance is still
 * null, it creates a GameObject, adds the component and marks it DontDestroyOnLoad. Entering a
 * scene again therefore reuses the existing managers instead of making copies.
 */
using UnityEngine;

public class HandlerComponents : MonoBehaviour {
    void Start()
    {

        // AddComponent runs the new component's Awake at once, which sets its Instance. C_Money is
        // created first, but its Start, which reads C_Armory.Instance, runs only after this method
        // has also created C_Armory.
        if (C_Money.Instance == null)
        {
            GameObject go = new GameObject("C_Money");
            go.AddComponent<C_Money>();
            DontDestroyOnLoad(go);
        }

        if (C_DataTanks.Instance == null)
        {
            GameObject go = new GameObject("C_DataTanks");
            go.AddComponent<C_DataTanks>();
            DontDestroyOnLoad(go);
        }

        if (C_Armory.Instance == null)
        {
            GameObject go = new GameObject("C_Armory");
            go.AddComponent<C_Armory>();
            DontDestroyOnLoad(go);
        }

        if (C_TankEquip.Instance == null)
        {
            GameObject go = new GameObject("C_TankEquip");
            go.AddComponent<C_TankEquip>();
            DontDestroyOnLoad(go);
        }

        if (C_Loader.Instance == null)
        {
            GameObject go = new GameObject("C_LoaderInfo");
            go.AddComponent<C_Loader>();
            DontDestroyOnLoad(go);
        }

        if (C_Difficulty.Instance == null)
        {
            GameObject go = new GameObject("C_Difficulty");
            go.AddComponent<C_Difficulty>();
            DontDestroyOnLoad(go);
        }
    }
}
