/*
 * Keeps the player's coins and energy in PlayerPrefs and refills energy by one point each
 * TimeRefreshEnergy seconds while the game scene is active, up to 10. Start loads the saved
 * values, then compares Android's boot clock with the reading saved on pause to credit energy
 * earned while the app was away. HandlerRefreshEnergy drives the countdown and the timer text in
 * the menu. The money helpers save each change and ask MoneyUI to redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class C_Money : MonoBehaviour {

    public const int KeyEncryption = 1488;
    /// <summary>
    /// The field holds the amount times 1490, and the getter divides it back. Balances above about
    /// 1,441,264 coins (int.MaxValue / 1490) overflow the stored int.
    /// </summary>
    private int money; 
    public int Money { 
        get { 
            return money / 1490; 
        }
        set {
            money = value * 1490;
        }
    }
    public int Energy;
    
    public static C_Money Instance = null;

    public float TimeRefreshEnergy = 300;
    public float _TimeDownRefreshEnergy;
    /// <summary>
    /// The setter also splits the remaining time into whole minutes and seconds. For example, 125.7
    /// gives 2 minutes and 5 seconds.
    /// </summary>
    public float TimeDownRefreshEnergy { get { return _TimeDownRefreshEnergy;}
    set { _TimeDownRefreshEnergy = value;
        MinutesRefreshEnergy = Mathf.FloorToInt(_TimeDownRefreshEnergy / 60);
        SecondsRefreshEnergy = Mathf.FloorToInt(_TimeDownRefreshEnergy - (MinutesRefreshEnergy * 60));
    }
    }

    public int MinutesRefreshEnergy;
    public int SecondsRefreshEnergy;
    /// <summary>
    /// The last minutes and seconds shown, so the text is rebuilt only when one of them changes.
    /// </summary>
    int LastMinutes;
    int LastSeconds;
    UnityEngine.UI.Text CacheRefreshText;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        TimeDownRefreshEnergy = TimeRefreshEnergy;
        LoadMoney();

        AndroidJavaObject obj = new AndroidJavaObject("android.os.SystemClock");
        // elapsedRealtime is milliseconds since boot, so it keeps counting while the app is
        // closed. It passes the int range after about 24.8 days, so it is kept as a long and saved
        // as text.
        long now = obj.CallStatic<long>("elapsedRealtime");
        long uptimeInMs;
        // If no Uptime was saved, TryParse leaves 0, and the whole time since boot counts as time
        // away.
        long.TryParse(PlayerPrefs.GetString("Uptime"), out uptimeInMs);

        // The boot clock restarts from zero when the device reboots. A saved value larger than the
        // current one therefore means a reboot happened, and energy is simply refilled to 10.
        if (uptimeInMs > now)
        {
            Energy = 10;
            SaveEnergy();
            return;
        }

        long inTime = now - uptimeInMs;

        // Each full 300000 ms away adds one energy, fixed at that rate whatever TimeRefreshEnergy
        // is. For example, 17 minutes away is 1020000 ms, which gives 3.
        int Round5 = Mathf.FloorToInt((float)inTime / 300000f);
        if (Round5 >= 1)
        {
            Energy += Round5;
            if (Energy <= 0)
            {
                Energy = 0;
            }

            if (Energy >= 10)
            {
                Energy = 10;
            }
            SaveEnergy();
        }
        else
        {
            // With less than five minutes away, the elapsed seconds come off the running countdown
            // instead. For example, 90 seconds away leaves 210 of 300.
            int s = Mathf.FloorToInt((float)inTime / 1000f);
            TimeDownRefreshEnergy -= s;
        }
    }

    void OnApplicationPause()
    {
        // Saves the boot clock as text under Uptime whenever Unity sends this pause message. Start
        // compares it with the clock on the next launch.
        AndroidJavaObject obj = new AndroidJavaObject("android.os.SystemClock");
        long now = obj.CallStatic<long>("elapsedRealtime");
        PlayerPrefs.SetString("Uptime",now.ToString());
    }


    string GetSecondsString()
    {
        string str = string.Empty;
        
        // Pads the seconds to two digits, so 5 becomes "05".
        if (SecondsRefreshEnergy < 10)
        {
            str += "0";
        }
        str += SecondsRefreshEnergy;
        return str;
    }

    void HandlerRefreshEnergy()
    {
        if (CacheRefreshText == null)
        {
            // Looked up once and cached. Menu.InstanceMenu must already exist, with a Text on the
            // first child of EnergyRefreshBOX.
            CacheRefreshText = Menu.InstanceMenu.EnergyRefreshBOX.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
        }

        if (Energy < 10)
        {
            if (Menu.InstanceMenu.Window == Menu.Windows.Play)
            {
                Menu.InstanceMenu.EnergyRefreshBOX.SetActive(true);

            }
            else
            {
                Menu.InstanceMenu.EnergyRefreshBOX.SetActive(false);
            }

            // Goes through the property, so the minutes and seconds are recalculated every frame.
            TimeDownRefreshEnergy -= Time.deltaTime;

            if (LastMinutes != MinutesRefreshEnergy || LastSeconds != SecondsRefreshEnergy)
            {
                // The minutes get a fixed leading zero, which suits the 300-second default
                // ("04:59"). A TimeRefreshEnergy of 600 or more would show three digits, such as
                // "010".
                CacheRefreshText.text = "0" + MinutesRefreshEnergy + ":" + GetSecondsString();
                LastMinutes = MinutesRefreshEnergy;
                LastSeconds = SecondsRefreshEnergy;
            }

            if (TimeDownRefreshEnergy <= 0)
            {
                // Energy was below 10 to reach this point, so the increment can lift it to at most
                // 10.
                Energy++;
                SaveEnergy();
                MoneyUI.Instance.Refresh();
                TimeDownRefreshEnergy = TimeRefreshEnergy;
            }
        }
        else
        {
            Menu.InstanceMenu.EnergyRefreshBOX.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {

        // The refill countdown runs only while the active scene's build index equals
        // GameManager.ArrayNameScene.Game.
        if (SceneManager.GetActiveScene().buildIndex == (int)GameManager.ArrayNameScene.Game)
        {
            HandlerRefreshEnergy();
        }
    }

    public void LoadMoney()
    {

        // GetInt returns 0 for a missing key, so a first run starts with 0 coins.
        Money = PlayerPrefs.GetInt("Money");

        if (Money <= 0)
        {
            Money = 0;
            SaveMoney();
        }

        Energy = PlayerPrefs.GetInt("Energy");

        // Saved energy is clamped to the range 0 to 10, and it is written back only when clamping
        // changed it.
        if (Energy >= 10)
        {
            Energy = 10;
            SaveEnergy();
        }

        if (Energy <= 0)
        {
            Energy = 0;
            SaveEnergy();
        }

        // First-run bonus of 100 coins when there is no money and no owned tank. C_Armory.Instance
        // must be set before this runs; its tanks are read here, as its Start may not have run yet.
        C_Armory.Instance.RefreshData();
        if (Money == 0 && C_Armory.Instance.Tanks.Count == 0)
        {
            Money += 100;
            SaveMoney();
        }
    }

    public void SaveMoney()
    {
        PlayerPrefs.SetInt("Money", Money);
    }

    public void SaveEnergy()
    {
        PlayerPrefs.SetInt("Energy", Energy);
    }

    public void GiveAndSaveMoney(int value)
    {
        Money += value;
        SaveMoney();
        // MoneyUI is only redrawn when an instance exists in the current scene.
        if (MoneyUI.Instance != null)
            MoneyUI.Instance.Refresh();
    }

    public bool ReduceAndSaveMoney(int value)
    {
        // The balance is floored at zero, so a cost above the balance empties it. The method
        // returns true even when the balance was short.
        Money -= value;

        if (Money <= 0)
        {
            Money = 0;
        }

        SaveMoney();
        if (MoneyUI.Instance != null)
            MoneyUI.Instance.Refresh();

        return true;    
    }
}
