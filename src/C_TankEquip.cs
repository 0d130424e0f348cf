/*
 * Remembers the id of the equipped tank across scene loads. It reads the id from the "TankEquip"
 * key in Start, which gives 0 if nothing was saved.
 */
using UnityEngine;

public class C_TankEquip : MonoBehaviour {

    public int TankID;

    public static C_TankEquip Instance = null;
    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);

        TankID = PlayerPrefs.GetInt("TankEquip");
	}
}
