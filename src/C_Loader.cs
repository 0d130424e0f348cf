/*
 * Changes level by creating a LoaderInfo object that holds the level id and then opening the
 * Loader scene. DontDestroyOnLoad keeps that object, and so the id, alive through the scene
 * change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class C_Loader : MonoBehaviour {

    public static C_Loader Instance = null;

    void Awake()
    {
        Instance = this;
    }

    public void LoadLevel(int id)
    {
        GameObject go = new GameObject("#LoaderInfo");
        LoaderInfo li = go.AddComponent<LoaderInfo>();
        li.IDLevel = id;
        DontDestroyOnLoad(go);
        SceneManager.LoadScene("Loader");
    }
}
