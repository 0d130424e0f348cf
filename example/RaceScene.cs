/*
 * Builds a race track scene for track numbers 1 to 4, with odd tracks getting asphalt and even
 * ones sand. OnTrack maps an angle to a point on a circle of radius 60 centred at the origin.
 * Heading turns an object to face along the circle at that angle. Build places the Map with its
 * checkpoints, finish, spawn points, power points, a rock, the camera and every canvas. It then
 * makes the prefab objects and registers them with Engine. Both tank prefabs share TankBody and
 * find their parts with Part, which walks child names along a slash path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Scenes 1 to 4, the race tracks, as their scene files would hold them: one builder, the road type
/// differing. The track is a loop of eight checkpoints round a circle, driven anticlockwise seen
/// from above; the finish line stands between the last checkpoint and the first, and the racers
/// start on the first.
/// </summary>
public static class RaceScene
{
    public const float Radius = 60;
    public const int Checkpoints = 8;
    /// <summary>
    /// The AI tank's mask is built from this layer: 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int ObstacleLayer = 8;

    /// <summary>A point of the circle, 0 degrees being the start, and the heading there.</summary>
    public static Vector3 OnTrack(float degrees, float outward = 0)
    {
        // Degrees become radians, and the point is (r·sin a, 0, -r·cos a): 0° gives (0,0,-60), 90°
        // (60,0,0), 180° (0,0,60). outward adds to the radius, so -4.5 gives radius 55.5.
        double a = degrees * Math.PI / 180;
        float r = Radius + outward;
        return new Vector3((float)(r * Math.Sin(a)), 0, (float)(-r * Math.Cos(a)));
    }

    static Quaternion Heading(float degrees)
    {
        // Yaw 90 minus degrees: at 0° yaw 90 faces +x, the way the point moves as the angle grows
        // from (0,0,-60); at 90° yaw 0 faces +z.
        return Quaternion.Euler(0, 90 - degrees, 0);
    }

    static Vector3 Between(float fromDegrees, float toDegrees)
    {
        // The midpoint of the chord lies slightly inside the circle, at radius 60·cos(half the
        // angle gap).
        return (OnTrack(fromDegrees) + OnTrack(toDegrees)) / 2;
    }

    public static void Build(int track)
    {
        GameObject mapObject = Obj("Map", null);
        Map map = mapObject.AddComponent<Map>();
        RacersTable racers = mapObject.AddComponent<RacersTable>();
        // View IDs here are 3 for Map and 2 for Spawner; the menu's room controller uses 1, and
        // prefabs get 0.
        map.PhotonView = View(mapObject, 3);
        // Tracks 1 and 3 are asphalt, 2 and 4 sand.
        map.RoadType = track % 2 == 1 ? Map.roadType.Asphalt : Map.roadType.Sand;
        map.Asphalt = new Color(0.3f, 0.3f, 0.3f);
        map.Sand = new Color(0.9f, 0.8f, 0.5f);

        GameObject spawnerObject = Obj("Spawner", null);
        View(spawnerObject, 2);
        Spawner spawner = spawnerObject.AddComponent<Spawner>();

        // The track.
        GameObject points = Obj("PointController", null);
        map.PointController = points.AddComponent<PointController>();
        // Eight checkpoints every 45°, each facing along the track with a trigger sphere of radius
        // 8 and the shared PointController.
        for (int i = 0; i < Checkpoints; i++)
        {
            GameObject point = Obj("Point" + i, points);
            point.transform.position = OnTrack(i * 360f / Checkpoints);
            point.transform.rotation = Heading(i * 360f / Checkpoints);
            point.AddComponent<PointTrigger>().PointController = map.PointController;
            Sphere(point, 8, true);
        }
        GameObject finish = Obj("Finish", null);
        // Between(315, 360) is the midpoint of the chord from the last checkpoint to the first;
        // its trigger has radius 5.
        finish.transform.position = Between(360f - 360f / Checkpoints, 360f);
        finish.AddComponent<CheckFinish>();
        Sphere(finish, 5, true);
        GameObject spawns = Obj("SpawnPoints", null);
        map.PointsSpawn = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            map.PointsSpawn[i] = Obj("Spawn" + i, spawns);
            // Four spawns sit across the track at 0°, at offsets -4.5, -1.5, 1.5 and 4.5, which
            // are radii 55.5 to 64.5 and 3 apart. All of them head like checkpoint 0.
            map.PointsSpawn[i].transform.position = OnTrack(0, -4.5f + 3 * i);
            map.PointsSpawn[i].transform.rotation = Heading(0);
            map.PointsSpawn[i].AddComponent<PointSpawn>();
        }
        GameObject powers = Obj("PowerPoints", null);
        PowerPointsController powerPoints = powers.AddComponent<PowerPointsController>();
        // points is set to an empty array; the two power points exist only as children of
        // PowerPoints.
        powerPoints.points = new GameObject[0];
        foreach (float at in new[] { 67.5f, 247.5f })
        {
            GameObject p = Obj("PowerPoint", powers);
            // 67.5° and 247.5° give the chord midpoints of 45°–90° and 225°–270°, between
            // checkpoints 1 and 2 and between 5 and 6.
            p.transform.position = Between(at - 22.5f, at + 22.5f);
            p.AddComponent<PowerPoint>();
        }
        // Beside the line the bots drive between checkpoints 3 and 4, near enough for their side rays.
        GameObject rock = Obj("Rock", null);
        // Radius 54.8 at 157.5°. The chord midpoint between checkpoints 3 and 4 is at about 60·cos
        // 22.5° ≈ 55.4, so the rock's centre is about 0.6 inside that chord.
        rock.transform.position = OnTrack(157.5f, -5.2f);
        // The obstacle layer puts the rock inside the AI tank's mask.
        rock.layer = ObstacleLayer;
        Sphere(rock, 0.5f, false);

        // Starts at (0,5,-70), 10 behind the start line at (0,0,-60) and 5 up.
        GameObject camera = Obj("MainCamera", null, 0, 5, -Radius - 10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        SmoothFollow follow = camera.AddComponent<SmoothFollow>();
        // Set finds the field by name through reflection. A name SmoothFollow doesn't have leaves
        // GetField returning null, and SetValue then throws.
        Set(follow, "rotationDamping", 3f);
        Set(follow, "heightDamping", 2f);
        Obj("ControlTank", null).AddComponent<ControlTank>();

        // The canvases.
        GameObject canvas = UI("Canvas", null);
        GameObject wait = UI("CanvasWait", canvas);
        Label("Waiting", wait, "Waiting for the racers...");
        spawner.CanvasWait = wait;
        // One waiting canvas is shared by the spawner and the racers table.
        racers.CanvasWait = wait;
        racers.TextDelay = Label("Countdown", canvas, "3");
        // The countdown starts at "3" and hidden.
        racers.TextDelay.gameObject.SetActive(false);
        // These four materials also paint the four player tank prefabs below.
        racers.Red = new Material("Red");
        racers.Blue = new Material("Blue");
        racers.Green = new Material("Green");
        racers.Purple = new Material("Purple");

        GameObject control = UI("CanvasControl", canvas);
        map.CanvasControl = control;
        map.NumPointPlayer = Label("Place", control, "");
        map.CurrentCyrcle = Label("Lap", control, "1");
        map.MaxCyrcle = Label("Laps", control, "");
        // The lambda reads ControlTank.Instance when pressed, not when the scene is built.
        Hold("SteerLeft", control, v => ControlTank.Instance.Left(v));
        Hold("SteerRight", control, v => ControlTank.Instance.Right(v));
        // Brake and turret holds pass the pressed state straight to Map's handlers.
        Hold("Brake", control, map.Break);
        Hold("TurretLeft", control, map.SetLeftHeadTank);
        Hold("TurretRight", control, map.SetRightHeadTank);
        Button("Shoot", control, map.Shoot);
        map.ButtonPower = Button("Power", control, map.ActivatePower);
        map.IconButtonPower = UI("PowerIcon", map.ButtonPower.gameObject).AddComponent<Image>();
        // The Power button starts hidden. Its child icon image and the four icon sprites are
        // handed to Map.
        map.ButtonPower.gameObject.SetActive(false);
        map.GuardIcon = new Sprite("Guard");
        map.BoostIcon = new Sprite("Boost");
        map.MineIcon = new Sprite("Mines");
        map.AutoRocketIcon = new Sprite("AutoRocket");
        GameObject speedometer = UI("Speedometer", control);
        speedometer.AddComponent<Speedometer>().point = (RectTransform)UI("Needle", speedometer).transform;
        map.BckOnTrck = Off(UI("BackOnTrackPanel", control));
        // The prompt label is the element BlinkingUIElement receives; the panel starts hidden.
        map.BckOnTrck.AddComponent<BlinkingUIElement>().UIElement = Label("BackOnTrackPrompt", map.BckOnTrck, "Stuck? Back on track").gameObject;
        Button("BackOnTrack", map.BckOnTrck, map.BackOnTrack);

        GameObject pauseObject = Obj("PauseHandler", null);
        PauseHandler pause = pauseObject.AddComponent<PauseHandler>();
        Button("Pause", control, pause.Pause);
        GameObject canvasPause = Off(UI("CanvasPause", canvas));
        Button("Resume", canvasPause, pause.Unpause);
        Button sound = Button("Sound", canvasPause, pause.CheckSound);
        ButtonSound soundIcon = sound.gameObject.AddComponent<ButtonSound>();
        soundIcon.on = new Sprite("SoundOn");
        soundIcon.off = new Sprite("SoundOff");
        Button("Menu", canvasPause, pause.GoMenu);
        // Only the control canvas is listed as the other canvases for pausing.
        pause.CanvasesOther = new[] { control };
        pause.CanvasPause = canvasPause;
        pause.ButtonSound = sound.gameObject;

        // The finish canvas starts hidden; Replay and Next call Map.
        GameObject canvasFinish = Off(UI("CanvasFinish", canvas));
        map.NumPointPlayerFinish = Label("Result", canvasFinish, "");
        map.CountPrize = Label("Prize", canvasFinish, "");
        Button("Replay", canvasFinish, map.Replay);
        Button("Next", canvasFinish, map.Next);
        map.CanvasFinish = canvasFinish;
        // Canvas3D has no parent, unlike the other canvases.
        map.Canvas3D = UI("Canvas3D", null);

        // The prefabs, registered by the names PUN instantiates.
        GameObject explosion = Prefab("Explosion");
        TimerDestroy timer = explosion.AddComponent<TimerDestroy>();
        timer.ActivateIsStart = true;
        // The explosion object is set to destroy itself 1 second after it starts.
        timer.Timer = 1;
        GameObject bullet = BulletPlayerPrefab(explosion);
        GameObject mine = Prefab("Mine");
        mine.AddComponent<Mine>().Explosion = explosion;
        // The mine is a trigger of radius 1 that carries the explosion prefab.
        Sphere(mine, 1, true);
        GameObject rocket = Prefab("AutoRocket");
        AutoRocket autoRocket = rocket.AddComponent<AutoRocket>();
        autoRocket.Explosion = explosion;
        // The rocket's own PhotonView, added by Prefab, is handed to AutoRocket.
        autoRocket.PhotonView = rocket.GetComponent<PhotonView>();
        rocket.AddComponent<Rigidbody>().mass = 10;
        Sphere(rocket, 0.7f, true);
        GameObject power = Prefab("Power");
        power.AddComponent<PowerTrigger>();
        Sphere(power, 2, true);
        // PowerPointsController gets the pickup prefab.
        powerPoints.Power = power;

        map.TankRed = PlayerTank("TankRed", racers.Red, bullet, mine, rocket);
        map.TankBlue = PlayerTank("TankBlue", racers.Blue, bullet, mine, rocket);
        map.TankGreen = PlayerTank("TankGreen", racers.Green, bullet, mine, rocket);
        map.TankPurple = PlayerTank("TankPurple", racers.Purple, bullet, mine, rocket);
        // BulletAIPrefab registers its own prefab, so the AI bullet is absent from the list below.
        map.TankAI = AITank(BulletAIPrefab(explosion), mine, rocket);
        map.HideAndFlyTextMoney = CoinTextPrefab();
        // Registration comes after every field has been set.
        foreach (GameObject prefab in new[] { explosion, bullet, mine, rocket, power, map.TankRed, map.TankBlue, map.TankGreen, map.TankPurple, map.TankAI, map.HideAndFlyTextMoney })
            Engine.MakePrefab(prefab);
    }

    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        // Each gets a PhotonView with ID 0.
        View(go, 0);
        return go;
    }

    static GameObject BulletPlayerPrefab(GameObject explosion)
    {
        GameObject go = Prefab("BulletPlayer");
        BulletPlayer bullet = go.AddComponent<BulletPlayer>();
        bullet.PhotonView = go.GetComponent<PhotonView>();
        bullet.Explosion = explosion;
        go.AddComponent<BehaviorBullet>();
        Sphere(go, 0.5f, true);
        TimerDestroy timer = go.AddComponent<TimerDestroy>();
        timer.ActivateIsStart = true;
        // The player bullet has a trigger of radius 0.5 and is set to destroy itself after 3
        // seconds.
        timer.Timer = 3;
        return go;
    }

    /// <summary>The collider is on a child, so hiding the children when it hits ends its hits.</summary>
    static GameObject BulletAIPrefab(GameObject explosion)
    {
        // Made with new GameObject rather than Prefab, so it carries no PhotonView.
        GameObject go = new GameObject("BulletAI");
        go.AddComponent<BulletAI>().Explosion = explosion;
        go.AddComponent<BehaviorBullet>();
        // A Rigidbody with gravity off.
        go.AddComponent<Rigidbody>().useGravity = false;
        Sphere(Obj("Shell", go), 0.5f, true);
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject CoinTextPrefab()
    {
        GameObject go = new GameObject("CoinText", typeof(RectTransform));
        FlyAndHideText fly = go.AddComponent<FlyAndHideText>();
        fly.t = go.AddComponent<Text>();
        fly.i = UI("Coin", go).AddComponent<Image>();
        // Hiding speed 1, flying speed 2.
        fly.SpeedHide = 1;
        fly.SpeedFly = 2;
        return go;
    }

    /// <summary>The body, wheels and parts both kinds of tank share.</summary>
    static GameObject TankBody(string name, string tag, Material paint)
    {
        GameObject go = Prefab(name);
        // The tag is "Player" or "TankAI", as the callers pass.
        go.tag = tag;
        // Mass 1000 with a solid sphere of radius 1.5.
        go.AddComponent<Rigidbody>().mass = 1000;
        Sphere(go, 1.5f, false);
        go.AddComponent<AudioSource>();
        // Wheels sit at (±1, 0, ±1): front wheels at z = +1, left ones at x = -1.
        foreach ((string wheel, float x, float z) in new[] { ("WheelFL", -1f, 1f), ("WheelFR", 1f, 1f), ("WheelBL", -1f, -1f), ("WheelBR", 1f, -1f) })
            Obj(wheel, go, x, 0, z).AddComponent<WheelCollider>();
        // The COM child sits 0.5 below the tank's origin.
        Obj("COM", go, 0, -0.5f, 0);
        // The hull and turret take the paint; the AI tank passes null.
        Obj("Hull", go).AddComponent<Renderer>().material = paint;
        GameObject head = Obj("HeadTank", go, 0, 1, 0);
        Obj("Turret", head).AddComponent<Renderer>().material = paint;
        // The shoot point is 2.5 ahead of the head, which is 1 above the body.
        Obj("PointShoot", head, 0, 0, 2.5f);
        // Sparks, Guard and Nitro start switched off.
        Off(Obj("Sparks", go));
        GameObject guard = Off(Obj("Guard", go));
        guard.AddComponent<Renderer>().material = new Material("GuardField");
        guard.AddComponent<AnimationGuard>().SpeedGuard = 1;
        Off(Obj("Nitro", go));
        Obj("PointText", go, 0, 3, 0);
        GameObject dust = Obj("GroundParticle", go, 0, 0, -1.5f);
        dust.AddComponent<ParticleSystem>();
        dust.AddComponent<HandlerGroundParticle>();
        return go;
    }

    static GameObject Part(GameObject tank, string path)
    {
        // Walks one level per name. An unmatched name leaves t where it was, and the next name
        // searches that same level; if no name matches, the tank itself comes back.
        Transform t = tank.transform;
        foreach (string name in path.Split('/'))
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).gameObject.name == name)
                {
                    t = t.GetChild(i);
                    break;
                }
        return t.gameObject;
    }

    static WheelCollider[] Wheels(GameObject tank, string left, string right)
    {
        // Returns left, then right.
        return new[] { Part(tank, left).GetComponent<WheelCollider>(), Part(tank, right).GetComponent<WheelCollider>() };
    }

    static GameObject PlayerTank(string name, Material paint, GameObject bullet, GameObject mine, GameObject rocket)
    {
        GameObject go = TankBody(name, "Player", paint);
        TankPhysicsController tank = go.AddComponent<TankPhysicsController>();
        tank.WheelCollidersFront = Wheels(go, "WheelFL", "WheelFR");
        tank.WheelCollidersBack = Wheels(go, "WheelBL", "WheelBR");
        // Player tank: motor 625, steer 20, top speed 45; the AI below has 600, 30 and 42.
        tank.MotorTurque = 625;
        tank.BrakeTorque = 1000;
        tank.SteerAngle = 20;
        tank.MaxSpeed = 45;
        tank.MaxDeltaVelocity = 0.5f;
        tank.TimeClearWarnings = 1;
        tank.SpeedRotationHead = 60;
        tank.DelayShoot = 1;
        tank.HeadTank = Part(go, "HeadTank");
        tank.PointShoot = Part(go, "HeadTank/PointShoot");
        // The camera points hang on the head, 3 behind and 1.5 up, and 10 ahead and 1 up, so they
        // turn with the turret.
        tank.PointCameraShoot = Obj("PointCameraShoot", tank.HeadTank, 0, 1.5f, -3);
        tank.PointCameraTarget = Obj("PointCameraTarget", tank.HeadTank, 0, 1, 10);
        tank.COM = Part(go, "COM");
        tank.Sparks = Part(go, "Sparks");
        tank.Guard = Part(go, "Guard");
        tank.Nitro = Part(go, "Nitro");
        tank.PointText = Part(go, "PointText");
        tank.Bullet = bullet;
        tank.Mine = mine;
        tank.AutoRocket = rocket;
        tank.ShootAudio = new AudioClip("Shot");
        return go;
    }

    static GameObject AITank(GameObject bullet, GameObject mine, GameObject rocket)
    {
        GameObject go = TankBody("TankAI", "TankAI", null);
        TankPhysicsAI tank = go.AddComponent<TankPhysicsAI>();
        tank.WheelCollidersFront = Wheels(go, "WheelFL", "WheelFR");
        tank.WheelCollidersBack = Wheels(go, "WheelBL", "WheelBR");
        tank.MotorTurque = 600;
        tank.BrakeTorque = 1000;
        tank.SteerAngle = 30;
        tank.MaxSpeed = 42;
        tank.MaxDeltaVelocity = 0.5f;
        tank.TimeClearWarnings = 1;
        // 1 << 8 = 256 selects only the obstacle layer.
        tank.Mask = 1 << ObstacleLayer;
        tank.COM = Part(go, "COM");
        tank.Guard = Part(go, "Guard");
        tank.Nitro = Part(go, "Nitro");
        tank.PointText = Part(go, "PointText");
        tank.Mine = mine;
        tank.AutoRocket = rocket;
        // UnitsTank holds the hull and turret objects.
        tank.UnitsTank = new[] { Part(go, "Hull"), Part(go, "HeadTank/Turret") };
        // Aiming and shooting live in a separate component with its own head, shoot point and the
        // AI bullet.
        TankAIShooting shooting = go.AddComponent<TankAIShooting>();
        shooting.HeadTank = Part(go, "HeadTank");
        shooting.PointShoot = Part(go, "HeadTank/PointShoot");
        shooting.Bullet = bullet;
        shooting.ShootAudio = new AudioClip("Shot");
        return go;
    }
}
