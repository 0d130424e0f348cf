/*
 * Plays single-player races through the GameTest helpers and checks combat by what the scene holds
 * after frames run: spawned objects counted by their "(Clone)" names, buttons pressed by name, and
 * tank fields such as MaxSpeed read directly. Most tests call Race and then Alone, so every bot is
 * inactive and only one that a test turns back on can shoot or be hit. Timed effects are checked
 * by reading state, running Engine.Run or Engine.Frame for set seconds, and reading again, so the
 * steps must stay in the order written.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Shooting, power-ups, the AI opponents, stuck help, pause and sound.</summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// Moves a tank the given distance straight along the player's facing and turns it the same
    /// way, so a forward shot meets it; no frame runs here.
    /// </summary>
    static void Ahead(GameObject tank, float metres)
    {
        tank.transform.position = Player.transform.position + Player.transform.forward * metres;
        tank.transform.rotation = Player.transform.rotation;
    }

    [Fact]
    public void ShotFliesCurvesDownAndSlowsTheBotItHits()
    {
        Race(1);
        Alone();
        TankPhysicsAI bot = Racers("TankAI")[0].GetComponent<TankPhysicsAI>();
        bot.gameObject.SetActive(true);
        Ahead(bot.gameObject, 25);
        Click("Shoot");
        // Each Click runs one frame, and after two presses a single bullet is expected, so a press
        // straight after a shot fires nothing.
        Click("Shoot");
        GameObject bullet = Assert.Single(Clones("BulletPlayer"));
        // In Unity's angles a positive x rotation pitches the nose down, which is the downward
        // curve.
        Assert.True(bullet.transform.eulerAngles.x > 0);
        // The dot product with the tank's forward is the distance travelled ahead of the muzzle
        // point, here more than 1 m.
        Assert.True(Vector3.Dot(bullet.transform.position - Player.PointShoot.transform.position, Player.transform.forward) > 1);

        RunUntil(() => Clones("CoinText").Count > 0, 1);
        Assert.Matches("^\\+[2-5]$", Clones("CoinText")[0].GetComponent<Text>().text);
        // A hit halves the bot's cap from 42 to 21, and three seconds later it is expected back at
        // 42.
        Assert.Equal(21, bot.MaxSpeed);
        Engine.Run(3);
        Assert.Equal(42, bot.MaxSpeed);
    }

    [Fact]
    public void PickupGivesAPowerThatThePowerButtonRuns()
    {
        Race(1);
        Alone();
        Engine.Frame();
        GameObject pickup = Clones("Power")[0];
        string type = pickup.GetComponent<PowerTrigger>().Type.ToString();
        Place(Player.gameObject, pickup.transform.position);
        Engine.Frame();
        // A destroyed object tests false through UnityEngine.Object's bool conversion, so this
        // checks that the pickup was taken.
        Assert.False(pickup);
        Assert.True(Shown("Power"));
        Assert.Equal(type, Game.Find<Image>("PowerIcon").sprite.name);

        Click("Power");
        Assert.False(Shown("Power"));
        Assert.Equal(TankPhysicsController.Powers.No, Player.HavePower);
        // Boost raises the 45 base cap by half: 45 × 1.5 = 67.5.
        if (type == "Boost") Assert.Equal(67.5f, Player.MaxSpeed);
        if (type == "Guard") Assert.True(Player.isGuard && Player.Guard.activeSelf);
        if (type == "Mines") Assert.Single(Clones("Mine"));
        if (type == "AutoRocket") Assert.Single(Clones("AutoRocket"));

        // Twenty seconds on, two Power pickups are expected on the track again.
        Engine.Run(20);
        Assert.Equal(2, Clones("Power").Count);
    }

    [Fact]
    public void BotsFollowTheTrackDodgeObstaclesUsePickupsAndResetWhenStuck()
    {
        Race(1, "Hard");
        Vector3 rock = Game.Find("Rock").transform.position;
        // Stays null until the RunUntil condition assigns the first bot within 3 m of the rock
        // whose front steer matches; with the rock on its right the dot product is positive, Sign
        // gives 1, and the steer must be -SteerAngle / 2, a turn to the left.
        TankPhysicsAI bot = null;
        // A bot passing the rock turns half its steer angle away from the side the rock is on.
        RunUntil(() => (bot = Racers("TankAI").Select(b => b.GetComponent<TankPhysicsAI>()).FirstOrDefault(b =>
            Vector3.Distance(rock, b.transform.position) < 3 && b.WheelCollidersFront[0].steerAngle
                == -System.Math.Sign(Vector3.Dot(rock - b.transform.position, b.transform.right)) * b.SteerAngle / 2)) != null, 40);

        // A hit bot does not count as stuck; off the track its slowdown would never end.
        RunUntil(() => !bot.isBrake);
        Alone();
        bot.gameObject.SetActive(true);
        // Saved before the bot is held still, so its reset can be compared with this checkpoint's
        // position.
        int point = bot.NumCurrentPoint;
        // Held still, it is put back on its checkpoint, once a hit in flight has worn off.
        RunUntil(() =>
        {
            // Zeroed every frame, since the condition runs once per frame, so the bot cannot move
            // on its own.
            bot.GetComponent<Rigidbody>().velocity = Vector3.zero;
            return Vector3.Distance(Checkpoint(point), bot.transform.position) < 0.5f;
        });

        GameObject pickup = Clones("Power").First();
        int mines = Clones("Mine").Count, rockets = Clones("AutoRocket").Count;
        Place(bot.gameObject, pickup.transform.position);
        Engine.Frame();
        Assert.False(pickup);
        // Any one of the four power effects passes, whichever power the pickup held.
        Assert.True(bot.Nitro.activeSelf || bot.Guard.activeSelf || Clones("Mine").Count > mines || Clones("AutoRocket").Count > rockets);

        // Mines stop a running boost, so a boost after them keeps its nitro its full 15 s.
        Place(bot.gameObject, new Vector3(500, 0, 500));
        // Far from the track and with a zero cap, the bot stays put while 15.1 s lets any boost
        // from the pickup end.
        bot.MaxSpeed = 0;
        Engine.Run(15.1f);
        bot.BoostSpeedActivate();
        Engine.Run(5);
        // Timeline: boost at 0 s, mines and a second boost at 5 s, check at 15.1 s; the first
        // boost would have ended by then, so nitro still on means its end did not switch off the
        // second.
        bot.MinesActivate();
        bot.BoostSpeedActivate();
        Engine.Run(10.1f);
        Assert.True(bot.Nitro.activeSelf);
    }

    [Fact]
    public void BotAimsAtARacerInRangeAndFiresAtItsDifficultysDelay()
    {
        Race(1, "Hard");
        Alone();
        GameObject botObject = Racers("TankAI")[0];
        botObject.SetActive(true);
        TankAIShooting shooting = botObject.GetComponent<TankAIShooting>();
        Assert.Equal(TankAIShooting.Difficultys.Hard, shooting.Difficulty);
        botObject.GetComponent<TankPhysicsAI>().MaxSpeed = 0;
        Player.MaxSpeed = 0;
        // Every other bot is sent far off, so the player is the only racer near.
        foreach (GameObject other in Racers("TankAI").Where(b => b != botObject)) other.transform.position = new Vector3(500, 0, 500);

        botObject.transform.position = Player.transform.position + new Vector3(0, 0, 60);
        shooting.Target = null;
        shooting.FindNearestTarget();
        // At 60 m the player is out of range and no target is chosen; at 20 m it is.
        Assert.Null(shooting.Target);
        botObject.transform.position = Player.transform.position + new Vector3(0, 0, 20);
        shooting.FindNearestTarget();
        Assert.Same(Player.gameObject, shooting.Target);

        List<float> shots = new List<float>();
        int bullets = 0;
        for (int frame = 0; frame < 1000; frame++)
        {
            Engine.Frame();
            // A shot is logged at the frame where the BulletAI count rises, timed as frame ×
            // Engine.Step.
            if (Clones("BulletAI").Count > bullets) shots.Add(frame * Engine.Step);
            bullets = Clones("BulletAI").Count;
        }
        Assert.True(shots.Count >= 6);
        for (int i = 1; i < shots.Count; i++) Assert.InRange(shots[i] - shots[i - 1], 0.98f, 3.04f);
    }

    [Fact]
    public void BotBulletSlowsThePlayerUnlessGuarded()
    {
        Race(1);
        Alone();
        GameObject prefab = Racers("TankAI")[0].GetComponent<TankAIShooting>().Bullet;
        Player.HavePower = TankPhysicsController.Powers.Guard;
        Map.Instance.ActivatePower();
        GameObject bullet = Object.Instantiate(prefab, Player.transform.position, Quaternion.identity);
        Engine.Frame();
        // With the guard up, the bullet's first child stays inactive and the cap stays at 45.
        Assert.False(bullet.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(45, Player.MaxSpeed);

        // With the guard cleared by hand, the next bullet halves the cap: 45 → 22.5.
        Player.isGuard = false;
        Object.Instantiate(prefab, Player.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.Equal(22.5f, Player.MaxSpeed);
    }

    [Fact]
    public void SlowdownAndBoostGiveBackMaxSpeed()
    {
        Race(1);
        Alone();
        // Tormoz is started as a coroutine directly; it halves the cap at once and gives it back
        // after 3 s, checked at 3.1 s.
        Player.StartCoroutine(Player.Tormoz());
        Assert.True(Player.isBrake);
        Assert.Equal(22.5f, Player.MaxSpeed);
        Engine.Run(3.1f);
        Assert.False(Player.isBrake);
        Assert.Equal(45, Player.MaxSpeed);

        Player.HavePower = TankPhysicsController.Powers.Boost;
        Map.Instance.ActivatePower();
        Assert.Equal(67.5f, Player.MaxSpeed);
        Assert.True(Player.Nitro.activeSelf);
        // A second boost ends the first, so the cap is raised once.
        Player.HavePower = TankPhysicsController.Powers.Boost;
        Map.Instance.ActivatePower();
        Assert.Equal(67.5f, Player.MaxSpeed);
        // 15.1 s is just past the boost's 15 s, after which cap, torque and nitro are back to the
        // base.
        Engine.Run(15.1f);
        Assert.Equal(45, Player.MaxSpeed);
        Assert.Equal(0, Player.BoostMotorTorque);
        Assert.False(Player.Nitro.activeSelf);

        // Another power ends a running boost at once.
        Player.HavePower = TankPhysicsController.Powers.Boost;
        Map.Instance.ActivatePower();
        Player.HavePower = TankPhysicsController.Powers.Guard;
        Map.Instance.ActivatePower();
        Assert.Equal(45, Player.MaxSpeed);
        Assert.Equal(0, Player.BoostMotorTorque);
        Assert.True(Player.isGuard);
    }

    [Fact]
    public void MineArmsAfterItsDelay()
    {
        Race(1);
        Alone();
        Vector3 at = Player.transform.position + Player.transform.forward * 30;
        GameObject mine = Object.Instantiate(Player.Mine, at, Quaternion.identity);
        Place(Player.gameObject, at);
        // Driven over at once, the mine stays and the cap is untouched.
        Engine.Frame();
        Assert.True(mine);
        Assert.Equal(45, Player.MaxSpeed);

        Place(Player.gameObject, at + new Vector3(0, 0, 20));
        // Off the mine for 3 s, then back: now it goes off, is destroyed and halves the cap.
        Engine.Run(3);
        Place(Player.gameObject, at);
        Engine.Frame();
        Assert.False(mine);
        Assert.Equal(22.5f, Player.MaxSpeed);
    }

    [Fact]
    public void StillTankGetsABlinkingPromptThatPutsItBackOnTrack()
    {
        Race(1);
        Alone();
        Engine.Run(1);
        Game.Stuck(1.7f);
        Assert.True(Shown("BackOnTrackPanel"));
        HashSet<bool> prompt = new HashSet<bool>();
        // Ten further Game.Stuck(0.3f) calls must catch the prompt both shown and hidden; a set of
        // size 2 means it blinks.
        for (int i = 0; i < 10; i++)
        {
            Game.Stuck(0.3f);
            prompt.Add(Shown("BackOnTrackPrompt"));
        }
        Assert.Equal(2, prompt.Count);

        Click("BackOnTrack");
        Assert.True(Vector3.Distance(Checkpoint(0), Player.transform.position) < 0.5f);
        Assert.False(Shown("BackOnTrackPanel"));
    }

    [Fact]
    public void PauseFreezesTimeAndSoundTogglesWithItsIcon()
    {
        Race(1);
        Click("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("CanvasPause") && !Shown("CanvasControl"));
        Assert.Equal("SoundOn", Game.Find<Image>("Sound").sprite.name);
        // With timeScale 0, a second of frames leaves the player exactly where it was.
        Vector3 at = Player.transform.position;
        Engine.Run(1);
        Assert.Equal(at, Player.transform.position);

        Click("Sound");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", Game.Find<Image>("Sound").sprite.name);
        Click("Sound");
        Assert.Equal("SoundOn", Game.Find<Image>("Sound").sprite.name);

        Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("CanvasControl") && !Shown("CanvasPause"));
        Click("Pause");
        // Leaving for the menu from pause must also set time back to 1, checked before scene 0 is
        // reached.
        Click("Menu");
        Assert.Equal(1, Time.timeScale);
        RunUntil(() => Scene == 0);
    }
}
