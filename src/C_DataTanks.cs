/*
 * Holds a fixed table of four tank types, keyed 1 to 4, with their stats and price. The table
 * lives behind a static Instance that survives scene loads. Every stat lies between 0.25 and 1,
 * and prices rise from 100 to 900 with the key.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tank
{
    /// <summary>
    /// The argument order (maxSpeed, boost, controllability, clutch) differs from the assignment
    /// order, but each value lands in its matching field.
    /// </summary>
    public Tank(float maxSpeed, float boost, float controllability, float clutch, int cost, string name)
    {
        this.maxSpeed = maxSpeed;
        this.controllability = controllability;
        this.boost = boost;
        this.clutch = clutch;
        this.cost = cost;
        this.name = name;
    }

    public string name;
    public float maxSpeed;
    public float boost;
    public float controllability;
    public float clutch;
    public int cost;
}

public class C_DataTanks : MonoBehaviour {
    public static C_DataTanks Instance = null;
    public Dictionary<int, Tank> Tanks = new Dictionary<int, Tank>(); 

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);

        // The table is filled in Start, not Awake, so a reader that runs earlier finds it empty.
        // Keys must stay unique, because Dictionary.Add throws on a duplicate.
        Tanks.Add(1, new Tank(0.75f,0.5f,0.75f,0.75f,100,"Tank 1"));
        Tanks.Add(2, new Tank(0.25f, 0.75f, 1, 0.75f, 300, "Tank 2"));
        Tanks.Add(3, new Tank(1, 0.25f, 0.5f, 0.5f, 600, "Tank 3"));
        Tanks.Add(4, new Tank(0.5f, 1, 0.5f, 0.25f, 900, "Tank 4"));
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
