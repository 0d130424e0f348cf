/*
 * Drives the menu scene through GameTest.Start, which writes Uptime, Money, Energy and, when a
 * tank is given, its owned and equipped keys before Game.Start, then compares shown texts with the
 * saved ints. Start may run several times in one test, and keys a later call does not write keep
 * their earlier values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene, its windows, garage, energy, lottery and the single-player launch.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void FirstRunGetsCoinsAndSavedStateSurvivesSceneLoads()
    {
        // Cleared prefs are a first run, which is given 100 coins and saves them.
        Start();
        Assert.Equal("100", Text("Money"));
        Assert.Equal(100, PlayerPrefs.GetInt("Money"));

        // Money saved as 0 beside an owned tank stays 0, so the 100 is not added at every start.
        Start(money: 0, tank: 1);
        Assert.Equal("0", Text("Money"));

        Start(money: 250, energy: 4, tank: 2);
        Assert.Equal("250", Text("Money"));
        Assert.Equal("4", Text("Energy"));
        // Tank1 was saved by the second Start and never cleared, so it is still owned beside
        // Tank2.
        Assert.Equal(new List<int> { 1, 2 }, C_Armory.Instance.Tanks);
        Assert.Equal(2, C_TankEquip.Instance.TankID);

        C_Money money = C_Money.Instance;
        C_Loader.Instance.LoadLevel(0);
        Engine.Frame();
        RunUntil(() => Scene == 0 && Shown("Home"));
        Engine.Frame();
        // After scene 0 is reloaded through the loader, the same C_Money object serves and exactly
        // one C_Money and one BackgroundMusic exist.
        Assert.Same(money, C_Money.Instance);
        Assert.Single(Game.All(), go => go.name == "C_Money");
        Assert.Single(Game.All(), go => go.name == "BackgroundMusic");
        Assert.Equal("250", Text("Money"));
    }

    [Fact]
    public void WindowsShowTheirCanvasesAndMoveTheCamera()
    {
        Start(energy: 3, tank: 3);
        Color active = Menu.InstanceMenu.ColorActiveButton;
        Click("Garage");
        Assert.True(Shown("Buy") && Shown("Left") && Shown("Right"));
        Assert.Equal(active, Game.Find<Image>("Garage").color);
        Engine.Run(3);
        Assert.True(Vector3.Distance(Game.Find("MainCamera").transform.position, Game.Find("PointCameraShop").transform.position) < 0.1f);

        Click("Play");
        Assert.True(Shown("Single") && !Shown("Buy"));
        Assert.Equal(active, Game.Find<Image>("Play").color);
        Click("Lottery");
        Assert.True(Shown("StartLottery") && !Shown("Lottery") && !Shown("Single"));
        Click("Home");
        Assert.Equal(active, Game.Find<Image>("Home").color);
        Assert.True(Shown("TankGreen") && !Shown("TankRed"));
        Engine.Run(3);
        Assert.True(Vector3.Distance(Game.Find("MainCamera").transform.position, Game.Find("PointCameraMain").transform.position) < 0.1f);
    }

    [Fact]
    public void GarageBuysEquipsAndStopsAtTheEnds()
    {
        Start(money: 400);
        Click("Garage");
        // The first tank is shown, so there is nothing to its left.
        Assert.False(Game.Find<Button>("Left").interactable);
        Assert.Equal("Cost: 100", Text("Cost"));
        Assert.Equal("Buy", Text("BuyText"));

        // The first press buys for 100 (400 → 300) and saves both money and ownership; the second
        // press equips.
        Click("Buy");
        Assert.Equal("300", Text("Money"));
        Assert.Equal(300, PlayerPrefs.GetInt("Money"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tank1"));
        Assert.Equal("Equip", Text("BuyText"));

        Click("Buy");
        Assert.Equal(1, PlayerPrefs.GetInt("TankEquip"));
        Assert.False(Game.Find<Button>("Buy").interactable);

        Click("Right");
        Click("Right");
        Click("Right");
        Assert.Equal("Cost: 900", Text("Cost"));
        // Three steps right reach the last tank: 300 coins against a cost of 900 leaves Buy off,
        // and Right is off at the end.
        Assert.False(Game.Find<Button>("Buy").interactable);
        Assert.False(Game.Find<Button>("Right").interactable);
        // The speed bar's x is compared to three decimal places.
        Assert.Equal(-100, Game.Find<Image>("BarMaxSpeed").rectTransform.localPosition.x, 3);
        Assert.True(Shown("TankPurple") && !Shown("TankRed"));
    }

    [Fact]
    public void EnergyComesBackEveryFiveMinutesInTheMenu()
    {
        Start(energy: 5, tank: 1);
        Assert.False(Shown("EnergyBox"));
        Click("Play");
        // One frame after Play, the timer shows one second gone of the five minutes.
        Assert.Equal("04:59", Text("EnergyTimer"));
        // 301 s is just past the 300 s refill.
        Engine.Run(301);
        Assert.Equal("6", Text("Energy"));
        Assert.Equal(6, PlayerPrefs.GetInt("Energy"));
    }

    [Fact]
    public void TimeAwayRefillsEnergy()
    {
        // 12 minutes away is two whole 5-minute steps: 3 + 2 = 5.
        Start(energy: 3, awayMs: 12 * 60000);
        Assert.Equal(5, PlayerPrefs.GetInt("Energy"));

        // 20 minutes would give four, but 9 + 4 stops at 10.
        Start(energy: 9, awayMs: 20 * 60000);
        Assert.Equal(10, C_Money.Instance.Energy);

        Start(energy: 3, awayMs: 90000);
        Assert.Equal(3, C_Money.Instance.Energy);
        // 90 s away is no full step; the countdown goes on from 300 − 90 = 210 s.
        Assert.InRange(C_Money.Instance.TimeDownRefreshEnergy, 209f, 210f);

        // A saved Uptime later than now is expected to fill energy to the cap of 10.
        Start(energy: 2, awayMs: -100000);
        Assert.Equal(10, PlayerPrefs.GetInt("Energy"));
    }

    [Fact]
    public void OutOfEnergyTheRewardedVideoGivesOne()
    {
        Start(energy: 0, tank: 1);
        Click("Play");
        // With no energy, a warning replaces the mode choice.
        Assert.True(Shown("CanvasWarningEnergy") && !Shown("Single"));
        Click("WatchAd");
        Assert.False(Shown("CanvasWarningEnergy"));
        Assert.Equal("1", Text("Energy"));
        Assert.Equal(1, PlayerPrefs.GetInt("Energy"));
    }

    [Fact]
    public void LotteryCostsAGameAndPaysAMatchingPair()
    {
        Start(money: 149);
        Click("Lottery");
        // 149 coins is below the 150 a game costs, so no chests open.
        Click("StartLottery");
        Assert.False(Shown("Chest1"));

        Start(money: 300);
        Click("Lottery");
        Click("StartLottery");
        Assert.Equal(150, PlayerPrefs.GetInt("Money"));
        Assert.True(Shown("Chest1") && !Shown("StartLottery"));
        List<Chest> chests = Lottery.Instance.Chests.Select(c => c.GetComponent<Chest>()).ToList();
        // The first chest whose type occurs more than once, and the last with that type, which is
        // then another chest.
        Chest first = chests.First(a => chests.Count(b => b.Type == a.Type) > 1);
        Chest second = chests.Last(b => b.Type == first.Type);
        Chest other = chests.First(c => c != first && c != second);
        Click(first.name);
        Click(second.name);
        int energy = PlayerPrefs.GetInt("Energy"), money = PlayerPrefs.GetInt("Money");
        // A matching pair pays either one energy or 500 coins (150 → 650).
        Assert.True(energy == 1 && money == 150 || energy == 0 && money == 650);
        // Opening a third chest ends the round and shows the start button again.
        Click(other.name);
        Assert.True(Shown("StartLottery") && !Shown("Chest1"));
    }

    [Fact]
    public void LotteryRefusesTheSameChestAndOpensAllOnAMismatch()
    {
        Start(money: 300);
        Click("Lottery");
        Click("StartLottery");
        Chest[] chests = Lottery.Instance.Chests.Select(c => c.GetComponent<Chest>()).ToArray();
        // Types set by hand, so the two chests cannot match.
        chests[0].SetType(0);
        chests[1].SetType(1);
        Click("Chest1");
        Click("Chest1");
        // Clicking the same chest twice leaves no second chest chosen.
        Assert.Null(Lottery.Instance.SecondChest);
        Click("Chest2");
        // After a mismatch every chest shows its own sprite instead of the closed "Chest" one, and
        // nothing is paid.
        Assert.All(chests, c => Assert.NotEqual("Chest", c.GetComponent<Image>().sprite.name));
        Assert.Equal(150, PlayerPrefs.GetInt("Money"));
        Assert.Equal(0, PlayerPrefs.GetInt("Energy"));
    }

    [Fact]
    public void AddMoneyShowsCoinsWithoutSavingThem()
    {
        Start(money: 50);
        Click("AddMoney");
        Assert.Equal("1050", Text("Money"));
        // The added coins are shown but not written to the file.
        Assert.Equal(50, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void SinglePlayerSpendsEnergyAndLoadsTheMapThroughTheLoader()
    {
        Start(energy: 3);
        Click("Play");
        Assert.True(Shown("Buy") && !Shown("Single"));

        Start(energy: 3, tank: 1);
        Click("Play");
        Click("Single");
        Click("Hard");
        // BackSingle steps back one panel at a time: maps, then difficulties, then modes.
        Assert.True(Shown("Map1") && !Shown("Easy"));
        Click("BackSingle");
        Assert.True(Shown("Easy") && !Shown("Map1"));
        Click("BackSingle");
        Assert.True(Shown("Single") && !Shown("Easy"));

        Click("Single");
        Click("Hard");
        Click("Map3");
        Assert.Equal(2, PlayerPrefs.GetInt("Energy"));
        // Map3 spends one energy and opens scene 5, the loader, whose bar is sampled each frame
        // until scene 3 replaces it, from -400 to past -200.
        Assert.Equal(5, Scene);
        List<float> bar = new List<float>();
        while (Scene == 5)
        {
            bar.Add(Game.Find<Image>("BarLoading").rectTransform.localPosition.x);
            Engine.Frame();
        }
        Assert.Equal(3, Scene);
        Assert.Contains(-400f, bar);
        Assert.True(bar.Last() > -200);
        Assert.Equal(C_Difficulty.Difficultys.Hard, C_Difficulty.Instance.Difficulty);
    }

    [Fact]
    public void LoaderWithNoLevelToLoadQuits()
    {
        Start();
        SceneManager.LoadScene("Loader");
        Engine.Frame();
        Engine.Frame();
        // Opened without a chosen level, the loader asks to quit within two frames.
        Assert.True(Engine.QuitRequested);
    }
}
