/*
 * Drives an AI tank around the checkpoint loop. Each frame it measures speed and steers the front
 * wheels toward the next checkpoint, unless a side raycast sees an obstacle. It applies motor
 * torque below MaxSpeed and counts frames spent stuck, resetting to the current checkpoint after
 * 30 of them. Power-ups and slowdowns run as coroutines that toggle effect objects or scale
 * MaxSpeed. Start registers the tank in RacersTable and caches the physics and shooting components
 * the rest of the code relies on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TankPhysicsAI : MonoBehaviour {

    /// <summary>
    /// Each AI tank overwrites this in Awake, so it refers to whichever tank awoke last.
    /// </summary>
    public static TankPhysicsAI Instance = null;

    public PointController PointController;
    public int NumCurrentPoint, CountWarnings;
    public GameObject COM;
    public WheelCollider[] WheelCollidersFront;
    public WheelCollider[] WheelCollidersBack;

    public float MotorTurque, BrakeTorque, SteerAngle, DistancePoint, MaxSpeed;
    public float SpeedTank;
    public float MaxDeltaVelocity;
    public bool EngineWork;
    public bool isBrake;

    public int CountCircles;
    /// <summary>
    /// Start fills these handles so DeactivateAllPowers can stop them even before a power has been
    /// used.
    /// </summary>
    public IEnumerator BoostCoroutine;
    public IEnumerator GuardCoroutine;
    public IEnumerator MinesCoroutine;
    public GameObject Guard, Nitro, Mine, AutoRocket;
    public GameObject PointText;

    public float TimeClearWarnings;
    /// <summary>
    /// Countdown, reset to TimeClearWarnings whenever a stuck warning is added; when it runs out
    /// the warnings are cleared.
    /// </summary>
    float TimeDownClearWarnings;
    public LayerMask Mask;
    public Vector3 LastVelocity;

    public GameObject[] UnitsTank;


    public float distToNextPoint;

    TankAIShooting TankAIShooting;
    Rigidbody Rigidbody;
    /// <summary>
    /// Set by the side raycasts and read by GetSteer to dodge obstacles.
    /// </summary>
    bool LeftIsBusy, RightIsBusy;


    //POWER UP'S
    public void BoostSpeedActivate()
    {
        StartCoroutine(BoostCoroutine = ActivateBoostSpeed());
    }
    public void MinesActivate()
    {
        // Mines first stops and hides any running guard or boost, so only one power is active.
        DeactivateAllPowers();
        StartCoroutine(MinesCoroutine = ActivateMines());
    }
    public void GuardActivate()
    {
        StartCoroutine(GuardCoroutine = ActivateGuard());
    }
    public void AutoRocketActivate()
    {
        // Picks the closest other racer at launch; the rocket is handed that target.
        GameObject target = Map.Instance.GetNearestTarget(this.gameObject);

        GameObject rocket = Instantiate(AutoRocket, TankAIShooting.PointShoot.transform.position, Quaternion.identity);
        rocket.transform.rotation = TankAIShooting.HeadTank.transform.rotation;
        // The rocket starts at the gun point, aligned with the turret, and is pushed forward by
        // PowerBullet.
        rocket.GetComponent<Rigidbody>().AddForce(TankAIShooting.PointShoot.transform.forward * TankAIShooting.PowerBullet);
        GetComponent<AudioSource>().PlayOneShot(TankAIShooting.ShootAudio);
        AutoRocket autoRocket = rocket.GetComponent<AutoRocket>();
        autoRocket.Creater = this.gameObject;
        autoRocket.Target = target;
    }


    IEnumerator ActivateBoostSpeed()
    {
        Nitro.SetActive(true);
        // Boost and guard each show their effect object for 15 seconds.
        yield return new WaitForSeconds(15);
        Nitro.SetActive(false);
    }
    IEnumerator ActivateGuard()
    {
        Guard.SetActive(true);
        yield return new WaitForSeconds(15);
        Guard.SetActive(false);
    }
    IEnumerator ActivateMines()
    {
        // Drops three mines one second apart, 0.25 units above the tank's position.
        for (int i = 0; i < 3; i++)
        {
            Instantiate(Mine, new Vector3(transform.position.x, transform.position.y + 0.25f, transform.position.z), Quaternion.identity);
            yield return new WaitForSeconds(1);
        }
    }
    void DeactivateAllPowers()
    {
        StopCoroutine(GuardCoroutine);
        StopCoroutine(BoostCoroutine);
        StopCoroutine(MinesCoroutine);
        Nitro.SetActive(false);
        Guard.SetActive(false);
    }


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Registers with a starting value of 0, the same as the player entry made by Map.
        RacersTable.Instance.Racers.Add(new Racer(this.gameObject, 0));

        TankAIShooting = GetComponent<TankAIShooting>();
        Rigidbody = GetComponent<Rigidbody>();
        // Moves the center of mass to the COM object, which changes how the tank handles.
        Rigidbody.centerOfMass = COM.transform.localPosition;

        BoostCoroutine = ActivateBoostSpeed();
        GuardCoroutine = ActivateGuard();
        MinesCoroutine = ActivateMines();
    }

    public void MakeCoinText(int countMoney)
    {
        GameObject coinText = Instantiate(Map.Instance.HideAndFlyTextMoney, Vector3.zero, Quaternion.identity);

        coinText.GetComponent<FlyAndHideText>().MyStart(PointText);
        coinText.GetComponent<FlyAndHideText>().t.text = "+" + countMoney;
    }

    void Update()
    {


        // Scaled speed used for the speed limit and ray length. Example: 10 m/s gives SpeedTank
        // 30.
        SpeedTank = Rigidbody.velocity.magnitude * 3;

        // Steering reads the side flags from the previous frame, because the raycasts run after
        // it.
        GetSteer();

        CheckLeftSide();
        CheckRightSide();



        if (EngineWork) ApplyMotorTorque();

        JamCheck();
        JamWarningsClear();
        // With NumCurrentPoint at -1 this measures to point 0, the first checkpoint.
        distToNextPoint = Vector3.Distance(this.gameObject.transform.position, Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position);
    }

    public void JamWarningsClear()
    {
        // Nothing to time while there are no warnings.
        if (CountWarnings <= 0) return;
        else
        {
            TimeDownClearWarnings -= Time.deltaTime;
            if (TimeDownClearWarnings <= 0) CountWarnings = 0;
        }
    }
    public void JamCheck()
    {
        // Thirty stuck frames in a row teleport the tank to the current checkpoint and zero its
        // velocity.
        if (CountWarnings >= 30)
        {
            Rigidbody.velocity = new Vector3(0, 0, 0);
            // After the last checkpoint the counter is -1, which stands for that checkpoint.
            int point = NumCurrentPoint;
            if (point < 0) point = Map.Instance.PointController.Points.Length - 1;
            transform.position = Map.Instance.PointController.Points[point].transform.position;
            transform.rotation = Map.Instance.PointController.Points[point].transform.rotation;
            CountWarnings = 0;
        }

        // A frame counts as stuck only when velocity barely changed, the engine is on and the tank
        // is not braking.
        if (Vector3.Distance(LastVelocity, Rigidbody.velocity) < MaxDeltaVelocity && EngineWork && !isBrake)
        {
            // Returning early keeps LastVelocity frozen, so later frames compare against the last
            // moving velocity.
            if (Rigidbody.velocity.magnitude < 1f)
            {
                TimeDownClearWarnings = TimeClearWarnings;
                CountWarnings++;
                return;
            }
        }
        // Any frame that does not count as stuck clears the warnings.
        CountWarnings = 0;
        LastVelocity = GetComponent<Rigidbody>().velocity;


    }
    void CheckLeftSide()
    {
        // Ray length grows with speed. Example: SpeedTank 30 looks 1.5 units to the side.
        float vis = SpeedTank * 0.05f;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -transform.right, out hit, vis, Mask))
        {
            Debug.DrawRay(transform.position, -transform.right * vis, Color.red);
            LeftIsBusy = true;
        }
        else
        {
            LeftIsBusy = false;
        }
    }
    void CheckRightSide()
    {
        float vis = SpeedTank * 0.05f;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.right, out hit, vis, Mask))
        {
            Debug.DrawRay(transform.position, transform.right * vis, Color.red);
            RightIsBusy = true;
        }
        else
        {
            RightIsBusy = false;
        }
    }

    void GetSteer()
    {


        // An obstacle on one side only steers half of SteerAngle away from it: positive when the
        // left is blocked, negative when the right is blocked. If both or neither side is blocked,
        // the tank steers toward the checkpoint.
        if (LeftIsBusy && !RightIsBusy)
        {
            for (int i = 0; i < WheelCollidersFront.Length; i++)
            {
                WheelCollidersFront[i].steerAngle = SteerAngle / 2;
            }
            return;
        }
        else if (!LeftIsBusy && RightIsBusy)
        {
            for (int i = 0; i < WheelCollidersFront.Length; i++)
            {
                WheelCollidersFront[i].steerAngle = -SteerAngle / 2;
            }
            return;
        }

        Vector3 localPoint = transform.InverseTransformPoint(Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position.x, Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position.y, Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position.z);
        // Steer is SteerAngle scaled by the sideways share of the direction to the checkpoint.
        // Example: SteerAngle 30 with the point at local (5, 0, 5) gives 30 × 5/7.07 ≈ 21.2
        // degrees.
        float newSteer = SteerAngle * (localPoint.x / localPoint.magnitude);
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            WheelCollidersFront[i].steerAngle = newSteer;
        }
    }

    void TurnLeftTank(bool value)
    {
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            // A negative angle turns left, a positive one right, and false straightens the wheels.
            if (value) WheelCollidersFront[i].steerAngle = -SteerAngle;
            else WheelCollidersFront[i].steerAngle = 0;
        }
    }
    void TurnRightTank(bool value)
    {
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            if (value) WheelCollidersFront[i].steerAngle = SteerAngle;
            else WheelCollidersFront[i].steerAngle = 0;
        }
    }
    void ApplyMotorTorque()
    {
        float motor = MotorTurque;
        // Torque is cut to zero at or above MaxSpeed or while braking, so speed is capped without
        // applying the brakes.
        if (SpeedTank >= MaxSpeed) motor = 0;
        if (isBrake) motor = 0;
        // Both axles receive the same torque.
        for (int i = 0; i < WheelCollidersBack.Length; i++)
        {
            WheelCollidersBack[i].motorTorque = motor;
        }
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            WheelCollidersFront[i].motorTorque = motor;
        }
    }
    void BrakeTank(bool value)
    {
        for (int i = 0; i < WheelCollidersBack.Length; i++)
        {
            // Applies BrakeTorque to every wheel when true and releases the brakes when false.
            if (value) WheelCollidersBack[i].brakeTorque = BrakeTorque;
            else WheelCollidersBack[i].brakeTorque = 0;
        }
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            if (value) WheelCollidersFront[i].brakeTorque = BrakeTorque;
            else WheelCollidersFront[i].brakeTorque = 0;
        }
    }

    public void SetMaterialTank(Material mat)
    {
        for (int i = 0; i < UnitsTank.Length; i++)
        {
            UnitsTank[i].GetComponent<Renderer>().material = mat;
        }
    }

    public IEnumerator Tormoz()
    {
        isBrake = true;
        // Halves MaxSpeed and cuts torque for 3 seconds, then divides by the same factor to
        // restore it. Example: MaxSpeed 40 becomes 20, then 40 again.
        MaxSpeed = MaxSpeed * 0.5f;
        yield return new WaitForSeconds(3);
        MaxSpeed = MaxSpeed / 0.5f;
        isBrake = false;
    }

    public IEnumerator TormozMine()
    {
        isBrake = true;
        // A mine cuts MaxSpeed to 5% for 5 seconds. Example: 40 becomes 2, then 40 again.
        MaxSpeed = MaxSpeed * 0.05f;
        yield return new WaitForSeconds(5);
        MaxSpeed = MaxSpeed / 0.05f;
        isBrake = false;
    }

    public void ActivateSlowMode()
    {
        StartCoroutine(SlowMode());
    }

    IEnumerator SlowMode()
    {
        yield return new WaitForSeconds(3);
    }
}
