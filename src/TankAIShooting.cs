/*
 * Runs the turret and firing for an AI tank. Every SpeedRefindTarget seconds it picks a target
 * among RacersTable racers within RangeShoot, keeping the current one while it stays in range.
 * While it has a target, its engine works and canShoot is set, it turns HeadTank toward the target
 * at a speed set by difficulty. It then fires a Bullet from PointShoot whenever a randomized,
 * difficulty-based delay runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class TankAIShooting : MonoBehaviour
{

    /// <summary>
    /// The members are ordered differently from C_Difficulty.Difficultys, so SetDifficulty maps
    /// them by name instead of casting.
    /// </summary>
    public enum Difficultys { Hard, Normal, Easy}
    public Difficultys Difficulty;

    public int RangeShoot = 50;
    public GameObject Target;
    public GameObject HeadTank;
    float DownDelay;
    public GameObject Bullet;
    public GameObject PointShoot;
    public float PowerBullet = 2500f;

    public const float ScatterShootHard = 0.075f;
    public const float ScatterShootNormal = 0.15f;
    public const float ScatterShootEasy = 0.3f;

    public const float SpeedRotationHeadHard = 7.0f;
    public const float SpeedRotationHeadNormal = 3.0f;
    public const float SpeedRotationHeadEasy = 1.5f;

    public const float DelayShootingHard = 2.0f;
    public const float DelayShootingNormal = 3.0f;
    public const float DelayShootingEasy = 4.0f;

    public float SpeedRefindTarget = 1;

    float DownRefindTargetTime;
    
    public bool canShoot;

    TankPhysicsAI CacheTankPhysicsAI;

    public AudioClip ShootAudio;
    // Use this for initialization
    void Start()
    {
        CacheTankPhysicsAI = GetComponent<TankPhysicsAI>();
        DownRefindTargetTime = SpeedRefindTarget;
        // The first delay is drawn before SetDifficulty runs, so it uses the Difficulty set in the
        // Inspector. Later delays use the value copied from C_Difficulty.
        DownDelay = GetDelayShooting();
        SetDifficulty();
    }

    void SetDifficulty()
    {
        switch (C_Difficulty.Instance.Difficulty)
        {
            case C_Difficulty.Difficultys.Easy : 
            Difficulty = Difficultys.Easy;
            break;

            case C_Difficulty.Difficultys.Normal : 
            Difficulty = Difficultys.Normal;
            break;

            case C_Difficulty.Difficultys.Hard :
            Difficulty = Difficultys.Hard;
            break;
        }
    }
    // Update is called once per frame
    void Update()
    {

        DownRefindTargetTime -= Time.deltaTime;
        if (DownRefindTargetTime <= 0)
        {
            FindNearestTarget();
            DownRefindTargetTime = SpeedRefindTarget;
        }

        // Each early return comes before the delay countdown, so the cooldown pauses, rather than
        // running out, while there is no target, the engine is off or shooting is disabled.
        if (!Target)
        {
            return;
        }

        if (!CacheTankPhysicsAI.EngineWork)
        {
            return;
        }

        if (!canShoot)
        {
            return;
        }


        Vector3 dir = Target.transform.position;
        Quaternion q = Quaternion.LookRotation(dir - HeadTank.transform.position, Vector3.up);
        // The turret closes a share of the remaining angle each frame equal to deltaTime times the
        // turn speed. At Hard (7) and 60 fps that is about 12% per frame.
        HeadTank.transform.rotation = Quaternion.Slerp(HeadTank.transform.rotation, q, Time.deltaTime * GetSpeedRotationHead());
        // Pitch and roll are cleared in both world and local angles, so the turret turns only
        // around its vertical axis.
        HeadTank.transform.eulerAngles = new Vector3(0, HeadTank.transform.eulerAngles.y, 0);
        HeadTank.transform.localEulerAngles = new Vector3(0, HeadTank.transform.localEulerAngles.y, 0);

        DownDelay -= Time.deltaTime;
        if (DownDelay <= 0)
        {
            GameObject go = Instantiate(Bullet, PointShoot.transform.position, Quaternion.identity);
            go.transform.rotation = HeadTank.transform.rotation;
            // Setting Creator lets BulletAI ignore this tank if its own bullet touches it.
            go.GetComponent<BulletAI>().Creator = gameObject;

            DownDelay = GetDelayShooting();
            GetComponent<AudioSource>().PlayOneShot(ShootAudio);
        }
    }

    public void FindNearestTarget()
    {
        // The current target is kept while it is closer than RangeShoot. Otherwise every other
        // racer in range is collected, and one is chosen at random, or none.
        if (Target != null && Vector3.Distance(transform.position, Target.transform.position) < RangeShoot)
            return;

        List<GameObject> Enemies = new List<GameObject>();
        for (int i = 0; i < RacersTable.Instance.Racers.Count; i++)
        {
            if (RacersTable.Instance.Racers[i].go == gameObject)
                continue;
            if (Vector3.Distance(transform.position, RacersTable.Instance.Racers[i].go.transform.position) < RangeShoot)
            {
                Enemies.Add(RacersTable.Instance.Racers[i].go);
            }
        }

        // The integer Random.Range excludes its upper bound, so the pick is a valid index. With no
        // enemies it returns 0, but the value is then unused.
        int RandomTarget = Random.Range(0, Enemies.Count);

        if (Enemies.Count > 0)
        {
            Target = Enemies[RandomTarget];
        }
        else
        {
            Target = null;
        }
    }

    float GetDelayShooting()
    {
        switch (Difficulty)
        {
            case Difficultys.Easy:
                // The resulting delays run from 1 to 7 seconds on Easy, 1 to 5 on Normal and 1 to
                // 3 on Hard.
                return DelayShootingEasy + Random.Range(-3f, 3f);

            case Difficultys.Normal:
                return DelayShootingNormal + Random.Range(-2f, 2f);

            case Difficultys.Hard:
                return DelayShootingHard + Random.Range(-1f, 1f);
        }

        // Reached only for a value outside the three named levels.
        return DelayShootingEasy + Random.Range(-3f, 3f);
    }

    float GetSpeedRotationHead()
    {
        switch (Difficulty)
        {
            case Difficultys.Easy:
                
                    return SpeedRotationHeadEasy;


            case Difficultys.Normal:
                return SpeedRotationHeadNormal;


            case Difficultys.Hard:
                return SpeedRotationHeadHard;

        }
        return SpeedRotationHeadEasy;
    }

    Vector3 GetDirection(Vector3 source)
    {
        Vector3 Direction = Vector3.zero;
        // Shifts x and z by the scatter amount for the current difficulty, each with its own
        // random sign, and leaves y unchanged. For example, Hard moves each by ±0.075.
        switch (Difficulty)
        {
            case Difficultys.Easy:
                Direction = new Vector3(source.x + (ScatterShootEasy * GetRandomSign()), source.y, source.z + (ScatterShootEasy * GetRandomSign()));
                
                break;
            case Difficultys.Normal:
                Direction = new Vector3(source.x + (ScatterShootNormal * GetRandomSign()), source.y, source.z + (ScatterShootNormal * GetRandomSign()));
                break;

            case Difficultys.Hard:
                 Direction = new Vector3(source.x + (ScatterShootHard * GetRandomSign()), source.y, source.z + (ScatterShootHard * GetRandomSign()));
                break;
        }

        return Direction;
    }

    int GetRandomSign()
    {
        // The integer Random.Range excludes its upper bound, so this yields -1 or 0. The 0 becomes
        // +1, so each sign comes up with equal chance.
        int randomSign = Random.Range(-1, 1);
        if (randomSign == -1)
        {
            randomSign = -1;
        }
        else
        {
            randomSign = 1;
        }
        return randomSign;
    }
}
