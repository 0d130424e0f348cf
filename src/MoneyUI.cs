/*
 * Writes the coin balance into every text in textsMoney and the energy count into textEnergy,
 * reading both from C_Money.Instance. Each Refresh starts a coroutine that waits for the end of
 * the frame before writing, so changes made later in the same frame still appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoneyUI : MonoBehaviour {
    public static MoneyUI Instance = null;

    public Text[] textsMoney;
    public Text textEnergy;
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(RefreshUI());
    }

    public void Refresh()
    {
        StartCoroutine(RefreshUI());
    }

    IEnumerator RefreshUI()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < textsMoney.Length; i++)
        {
            textsMoney[i].text = C_Money.Instance.Money.ToString();
        }
        textEnergy.text = C_Money.Instance.Energy.ToString();
    }
}
