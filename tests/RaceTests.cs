/*
 * Drives the race scene through the GameTest helpers. Each test enters a race with Start or Race,
 * then clicks buttons, advances simulated time with Engine.Run, Engine.Frame or RunUntil, and
 * moves tanks onto checkpoint positions to trigger scoring. The tests check the countdown and
 * spawning, driving, checkpoint order and wrapping, the place ranking, and the finish with its
 * prize and scene changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race start, driving, checkpoints and place, laps and the finish.</summary>
public class RaceTests : GameTest
{
    [Fact]
    public void OfflineRaceSpawnsThePlayerAndThreeBotsAndCountsDown()
    {
        // The clicks must come in this order, Play, Single, Normal and Map1, to pass through the
        // menus into a race.
        Start(energy: 5, tank: 2);
        Click("Play");
        Click("Single");
        Click("Normal");
        Click("Map1");
        List<string> countdown = new List<string>();
        RunUntil(() =>
        {
            // A text is added only when it differs from the last one recorded, so the list holds
            // each countdown step once however many frames it stays shown.
            if (Shown("Countdown") && countdown.LastOrDefault() != Text("Countdown")) countdown.Add(Text("Countdown"));
            return countdown.LastOrDefault() == "GO!";
        });
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, countdown);
        Assert.Equal("TankBlue(Clone)", Player.name);
        Assert.Equal(Map.Instance.PointsSpawn[0].transform.position, Player.transform.position);
        List<GameObject> bots = Racers("TankAI");
        Assert.Equal(3, bots.Count);
        List<string> colours = bots.Select(b => b.GetComponent<TankPhysicsAI>().UnitsTank[0].GetComponent<Renderer>().material.name).ToList();
        // Sorting makes the check independent of the order in which bots spawn.
        Assert.Equal(new[] { "Green", "Purple", "Red" }, colours.OrderBy(c => c));
        Assert.False(Shown("CanvasWait"));
        Assert.True(Player.EngineWork && Player.canShoot);
        Assert.All(bots, b => Assert.True(b.GetComponent<TankPhysicsAI>().EngineWork && b.GetComponent<TankAIShooting>().canShoot));
        Assert.Equal(2, Clones("Power").Count);
        // The countdown is still shown at GO! and is gone about a second later.
        Engine.Run(1.1f);
        Assert.False(Shown("Countdown"));
    }

    [Fact]
    public void PlayerDrivesSteersBrakesAndTurnsTheTurret()
    {
        Race(1);
        Alone();
        Engine.Run(4);
        Assert.InRange(Player.SpeedTank, 40f, 47f);
        float needle = Game.Find("Needle").transform.localEulerAngles.z;
        // For example, a speed of 45 gives 90 - 81 = 9 degrees, and a speed of 60 gives -18, which
        // Repeat wraps to 342; precision 0 compares whole degrees.
        Assert.Equal(Mathf.Repeat(90 - 1.8f * Player.SpeedTank, 360), needle, 0);
        Assert.Equal(Map.Instance.Asphalt, Game.Find<ParticleSystem>("GroundParticle").startColor);
        Assert.InRange(Vector3.Distance(Camera.main.transform.position, Player.transform.position), 8f, 14f);

        float yaw = Player.transform.eulerAngles.y;
        Hold("SteerLeft", true);
        Engine.Run(0.5f);
        Hold("SteerLeft", false);
        // Steering left is measured as a drop in the world yaw.
        Assert.InRange(yaw - Player.transform.eulerAngles.y, 20f, 60f);

        Hold("TurretRight", true);
        Engine.Run(0.5f);
        Hold("TurretRight", false);
        Assert.Equal(30, Player.HeadTank.transform.localEulerAngles.y, 0);

        Hold("Brake", true);
        Engine.Run(5);
        // A forward velocity component below -1 means that holding the brake long enough makes the
        // tank reverse.
        Assert.True(Vector3.Dot(Player.Rigidbody.velocity, Player.transform.forward) < -1);
    }

    [Fact]
    public void CheckpointsScoreAndSetThePlace()
    {
        Race(1);
        Place(Player.gameObject, Checkpoint(1));
        Assert.Equal(1, Player.NumCurrentPoint);
        Assert.Equal(1, RacersTable.Instance.Racers.First(r => r.go == Player.gameObject).point);
        // The place label is updated only on a later frame, not when the checkpoint is scored.
        Engine.Frame();
        Assert.Equal("1", Text("Place"));
    }

    [Fact]
    public void CheckpointsWrapAfterTheLastAndSendAWrongWayTankBack()
    {
        Race(1);
        Alone();
        for (int i = 1; i < RaceScene.Checkpoints; i++) Place(Player.gameObject, Checkpoint(i));
        // After the final checkpoint, NumCurrentPoint reads -1 rather than the last index.
        Assert.Equal(-1, Player.NumCurrentPoint);
        // Past the last checkpoint, backing into the one before it or the back-on-track button
        // puts the tank on the last.
        int last = RaceScene.Checkpoints - 1;
        Place(Player.gameObject, Checkpoint(last - 1));
        Assert.True(Vector3.Distance(Checkpoint(last), Player.transform.position) < 0.5f);
        Player.transform.position += Vector3.right * 3;
        Game.Stuck(1.7f);
        Click("BackOnTrack");
        Assert.True(Vector3.Distance(Checkpoint(last), Player.transform.position) < 0.5f);
        Assert.Equal(-1, Player.NumCurrentPoint);
        // Reaching checkpoint 0 after the last one wraps the counter back to 0.
        Place(Player.gameObject, Checkpoint(0));
        Assert.Equal(0, Player.NumCurrentPoint);
        Place(Player.gameObject, Checkpoint(1));
        // Backing from checkpoint 1 into 0 returns the tank to checkpoint 1 and leaves the counter
        // unchanged.
        Place(Player.gameObject, Checkpoint(0));
        Assert.Equal(1, Player.NumCurrentPoint);
        Assert.True(Vector3.Distance(Checkpoint(1), Player.transform.position) < 0.5f);
        // Points count only forward crossings: Checkpoints - 1 from the loop, plus 0 and then 1,
        // gives Checkpoints + 1, while the backward moves add nothing.
        Assert.Equal(RaceScene.Checkpoints + 1, RacersTable.Instance.Racers.First(r => r.go == Player.gameObject).point);
    }

    [Fact]
    public void PlaceCountsFewerPointsAndEqualPointsFartherAway()
    {
        Race(1);
        List<Racer> racers = RacersTable.Instance.Racers;
        Racer me = racers.First(r => r.go == Player.gameObject);
        Racer[] bots = racers.Where(r => r != me).ToArray();
        me.point = 5;
        bots[0].point = 4;
        bots[1].point = 5;
        bots[2].point = 5;
        Player.transform.position = Checkpoint(1);
        bots[1].go.transform.position = Checkpoint(5);
        bots[2].go.transform.position = Checkpoint(1);
        // The player and two bots hold 5 points each, bot 0 holds 4, and the tanks stand at
        // checkpoints 1, 5 and 1; the returned place depends on both the points and these
        // positions.
        Assert.Equal(2, RacersTable.Instance.GetNumPointPlayer(RacersTable.Instance.GetKeyPlayer()));
        bots[1].point = 6;
        // Giving bot 1 the lead moves the player one place down.
        Assert.Equal(3, RacersTable.Instance.GetNumPointPlayer(RacersTable.Instance.GetKeyPlayer()));
    }

    [Fact]
    public void FinishLineEndsTheRaceWithThePrizeThenReplayAndNext()
    {
        Race(1);
        int money = C_Money.Instance.Money;
        Place(Player.gameObject, Game.Find("Finish").transform.position);
        Assert.Equal("2", Text("Lap"));
        Assert.True(Shown("CanvasFinish") && !Shown("CanvasControl"));
        // On Normal, finishing fourth in this setup pays 62.
        Assert.Equal("You came 4", Text("Result"));
        Assert.Equal("+62 money", Text("Prize"));
        // The prize is written to PlayerPrefs at once, not only when the menu is reached.
        Assert.Equal(money + 62, PlayerPrefs.GetInt("Money"));
        Engine.Frame();
        Assert.True(Player.autoControll);
        // After the finish the tank steers itself, so its front wheels turn within a frame.
        Assert.NotEqual(0, Player.WheelCollidersFront[0].steerAngle);

        Click("Replay");
        RunUntil(() => Scene == 1 && Text("Countdown") == "GO!");
        Place(Player.gameObject, Game.Find("Finish").transform.position);
        Click("Next");
        RunUntil(() => Scene == 0);
        // The first menu screen after the load is the started menu, and takes a touch.
        Assert.Equal((money + 124).ToString(), Text("Money"));
        Click("Play");
        Engine.Frame();
        Assert.True(Shown("Single"));
    }

    [Fact]
    public void PrizeFollowsDifficultyAndPlace()
    {
        Race(1, "Hard");
        List<Racer> racers = RacersTable.Instance.Racers;
        foreach (Racer r in racers) r.point = r.go == Player.gameObject ? 1 : 0;
        // With a second argument of 0 the race is not finished; with 1 the player's single point
        // puts it first.
        Map.Instance.CheckFinish(false, 0);
        Assert.False(Map.Instance.isFinished);
        Map.Instance.CheckFinish(false, 1);
        Assert.Equal("You came 1", Text("Result"));
        Assert.Equal("+500 money", Text("Prize"));

        // isFinished is reset so that CheckFinish can run again in the same scene.
        Map.Instance.isFinished = false;
        C_Difficulty.Instance.Difficulty = C_Difficulty.Difficultys.Easy;
        foreach (Racer r in racers) r.point = r.go == Player.gameObject ? 0 : 1;
        Player.transform.position = Checkpoint(5);
        Map.Instance.CheckFinish(true, 1);
        Assert.Equal("You came 4", Text("Result"));
        // On Easy, fourth place pays 25, against 500 for first on Hard.
        Assert.Equal("+25 money", Text("Prize"));
        Assert.Equal(-1, Map.Instance.GetFreePoint());
    }
}
