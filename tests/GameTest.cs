using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, from cleared PlayerPrefs in a file of its own,
/// and plays it through the scenes' buttons and frames.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Environment.SetEnvironmentVariable("TANKRACE_PREFS", Path.Combine(Path.GetTempPath(), "tankrace-tests.prefs"));
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>The clock C_Money reads, as it reads it.</summary>
    protected static long Now
    {
        get { return new AndroidJavaObject("android.os.SystemClock").CallStatic<long>("elapsedRealtime"); }
    }

    /// <summary>Starts the game with these saved values, the app left awayMs ago, and runs its first frame.</summary>
    protected static void Start(int money = 0, int energy = 0, int tank = 0, int awayMs = 0)
    {
        PlayerPrefs.SetString("Uptime", (Now - awayMs).ToString());
        PlayerPrefs.SetInt("Money", money);
        PlayerPrefs.SetInt("Energy", energy);
        if (tank > 0)
        {
            PlayerPrefs.SetInt("Tank" + tank, 1);
            PlayerPrefs.SetInt("TankEquip", tank);
        }
        Game.Start();
        Engine.Frame();
    }

    protected static void Click(string name, int number = 1)
    {
        Assert.True(Game.Click(name, number), "no button " + name);
        Engine.Frame();
    }

    protected static void Hold(string name, bool down)
    {
        Assert.True(Game.Hold(name, down), "no hold button " + name);
    }

    protected static string Text(string name)
    {
        return Game.Find<Text>(name).text;
    }

    protected static bool Shown(string name)
    {
        GameObject go = Game.Find(name);
        return go != null && go.activeInHierarchy;
    }

    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds / Engine.Step && !done(); i++) Engine.Frame();
        Assert.True(done(), "still waiting after " + seconds + " s");
    }

    protected static int Scene
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; }
    }

    /// <summary>A single-player race from the menu, run up to its "GO!".</summary>
    protected static void Race(int track = 1, string difficulty = "Normal")
    {
        Start(energy: 5, tank: 1);
        Click("Play");
        Click("Single");
        Click(difficulty);
        Click("Map" + track);
        RunUntil(() => Scene == track && Text("Countdown") == "GO!");
    }

    protected static TankPhysicsController Player
    {
        get { return TankPhysicsController.Instance; }
    }

    protected static List<GameObject> Racers(string tag)
    {
        return RacersTable.Instance.Racers.Select(r => r.go).Where(go => go.CompareTag(tag)).ToList();
    }

    /// <summary>Takes the bots off the track, so that none of their shots reaches the player.</summary>
    protected static void Alone()
    {
        foreach (GameObject bot in Racers("TankAI")) bot.SetActive(false);
    }

    protected static List<GameObject> Clones(string name)
    {
        return Game.All().Where(go => go.name == name + "(Clone)").ToList();
    }

    /// <summary>Puts a tank somewhere, still, and runs a frame so its triggers fire.</summary>
    protected static void Place(GameObject tank, Vector3 at)
    {
        tank.GetComponent<Rigidbody>().velocity = Vector3.zero;
        tank.transform.position = at;
        Engine.Frame();
    }

    protected static Vector3 Checkpoint(int i)
    {
        return PointController.Instance.Points[i].transform.position;
    }
}
