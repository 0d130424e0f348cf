/*
 * Runs a chest-matching mini game with two windows, an intro screen and the chest grid. StartGame
 * charges 150 money, hides all chests, reassigns their types, clears the picks and shows the
 * chests. Each chest click goes through TryOpen, which records up to two picks and pays a reward
 * when their types match. FirstChest and SecondChest carry the state between clicks and are reset
 * only by StartGame.
 */
using UnityEngine;

public class Lottery : MonoBehaviour
{
    public enum Windows { Intro, Game}
    public GameObject[] Chests;
    public Windows Window;
    public static Lottery Instance = null;
    [HideInInspector]
    public GameObject FirstChest, SecondChest;
    public GameObject[] introGOs, gameGos;
    public AudioSource AudioSource;
    public AudioClip SoundCoins, SoundEnergy;


    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        SetRandomChests();
    }

    public void RefreshWindow()
    {
        if (Window == Windows.Intro)
        {
            SetActiveArrayGO(introGOs, true);
          SetActiveArrayGO(Chests, false);
        }
        else
        {
            SetActiveArrayGO(introGOs, false);
           SetActiveArrayGO(Chests, true);
        }
    }

    public void StartGame()
    {
        if (C_Money.Instance.Money < 150) return;
        HideAndRetypeAllChest();
        FirstChest = null;
        SecondChest = null;
       C_Money.Instance.ReduceAndSaveMoney(150);
        Window = Windows.Game;
        RefreshWindow();
    }

   

    void SetActiveArrayGO(GameObject[] gos, bool value)
    {
        for (int i = 0; i < gos.Length; i++)
        {
            gos[i].SetActive(value);
        }
    }

    public void HideAndRetypeAllChest()
    {
        for(int i = 0; i < Chests.Length; i++)
        {
            Chests[i].GetComponent<Chest>().Hide();
        }
        SetRandomChests();
    }

    public void OpenAll()
    {
        for (int i = 0; i < Chests.Length; i++)
        {
            Chests[i].GetComponent<Chest>().ForciblyOpen();
        }
    }

    /// <summary>
    /// The first pick is always accepted. A different second pick either pays out on a type match
    /// or reveals every chest on a mismatch. Clicking the first chest again returns false, and any
    /// click after two picks returns to the intro window without revealing.
    /// </summary>
    public bool TryOpen(GameObject g)
    {
        if(FirstChest == null)
        {
            FirstChest = g;
            return true;
        }
        else
        {
            if (SecondChest == null)
            {
                if (FirstChest != g)
                {
                    SecondChest = g;
                    if (FirstChest.GetComponent<Chest>().Type == SecondChest.GetComponent<Chest>().Type)
                    {
                        // Integer Random.Range excludes its upper bound, so this is 0 or 1: an
                        // even split between one energy and 500 money.
                        int rnd = Random.Range(0, 2);
                        if (rnd == 0)
                        {
                            AudioSource.PlayOneShot(SoundEnergy);
                            C_Money.Instance.Energy = C_Money.Instance.Energy+1;
                            C_Money.Instance.SaveEnergy();
                        }
                        else
                        {
                            AudioSource.PlayOneShot(SoundCoins);
                            C_Money.Instance.GiveAndSaveMoney(500);
                        }
                    }
                    else
                    {
                        OpenAll();
                    }
                    return true;
                }
            }
            else
            {
                Window = Windows.Intro;
                RefreshWindow();
            }
        }

        return false;
    }

    /// <summary>
    /// Guarantees at least one matching pair: two distinct indices in 0 to 8 get the same random
    /// type, and every other chest gets an independent random type, which may form further pairs.
    /// Equal draws are retried by recursion.
    /// </summary>
    public void SetRandomChests()
    {
        Inter2 rndChest = Get2RandomInt();
        if(rndChest.x == rndChest.y)
        {
            SetRandomChests();
            return;
        }
        int pairType = Random.Range(0, 4);

        for (int i = 0; i < Chests.Length; i++)
        {
            if (i != rndChest.x && i != rndChest.y)
            {
                Chests[i].GetComponent<Chest>().SetType(Random.Range(0, 4));
            }
            else
            {
                Chests[i].GetComponent<Chest>().SetType(pairType);
            }
        }
    }

    Inter2 Get2RandomInt()
    {
        int i = Random.Range(0, 9);
        int j = Random.Range(0, 9);

        return new Inter2(i, j);
    }
}
