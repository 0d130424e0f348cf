/*
 * Keeps the list of owned tanks, read from PlayerPrefs. Awake publishes the instance statically
 * and Start loads the list. RefreshData can be called again after the saved flags change, and
 * TankIsExist answers ownership by scanning the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_Armory : MonoBehaviour
{
    public static C_Armory Instance = null;

    // цуглуулсан 4 машины тоонууд
    public List<int> Tanks = new List<int>();
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        RefreshData();
    }

    public void RefreshData()
    {
        // Clearing first keeps repeated refreshes from adding duplicates. Ids are added in
        // ascending order, each only when its key, Tank1 to Tank4, is saved as 1.
        Tanks.Clear();

        if (PlayerPrefs.HasKey("Tank1") && PlayerPrefs.GetInt("Tank1") == 1)
        {
            Tanks.Add(1);   // λ tank
        }
        if (PlayerPrefs.HasKey("Tank2") && PlayerPrefs.GetInt("Tank2") == 1)
        {
            Tanks.Add(2);   // rho tank
        }
        if (PlayerPrefs.HasKey("Tank3") && PlayerPrefs.GetInt("Tank3") == 1)
        {
            Tanks.Add(3);   // yota tank
        }
        if (PlayerPrefs.HasKey("Tank4") && PlayerPrefs.GetInt("Tank4") == 1)
        {
            Tanks.Add(4);   // delta tank
        }
    }

    public bool TankIsExist(int id)
    {
        for (int i = 0; i < Tanks.Count; i++)
        {
            if(Tanks[i] == id)
            {
                return true;
            }
        }
        return false;
    }
}
