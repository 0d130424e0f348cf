/*
 * Drives a wheel-collider tank and its weapons. Update runs only on the tank this client controls,
 * or on any tank offline: it derives SpeedTank from the rigidbody, applies brakes and motor
 * torque, steers from ControlTank or, after the finish, toward the next checkpoint, turns the
 * turret and tracks whether the tank is stuck. Powers run as coroutines stored in fields so
 * DeactivateAllPowers can stop them before a new one starts. Online, an activation is also sent by
 * RPC to the other clients, whose copies run the same coroutine.
 */
using System.Collections;
using UnityEngine;

public class TankPhysicsController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake only by a tank this client owns, or by any tank offline or outside a room;
    /// with several such tanks the last to wake wins.
    /// </summary>
    public static TankPhysicsController Instance = null;



    public enum Powers { Guard, Boost, Mines, AutoRocket, No}

    #region Vars



    [Header("PointController")]
    public PointController PointController;
    [HideInInspector]
    public Powers HavePower;
    /// <summary>
    /// Index of the last checkpoint reached; Update and AutoRotation read Points[NumCurrentPoint +
    /// 1], so it must stay below the last index of Points.
    /// </summary>
    [HideInInspector]
    public int NumCurrentPoint = 0;
    /// <summary>
    /// Consecutive stuck frames counted by JamCheck; at 80 the back-on-track prompt is shown.
    /// </summary>
    [HideInInspector]
    public int CountWarnings = 0;
    public int CountCircles = 0;







    /// <summary>
    /// Front wheels are steered, and both sets get the same motor and brake torque, so the tank
    /// drives all wheels.
    /// </summary>
    [Header("Wheels")]
    public WheelCollider[] WheelCollidersFront;
    public WheelCollider[] WheelCollidersBack;

   

    [Space(10)]
    public float MotorTurque;
    public float BoostMotorTorque;
    public float BrakeTorque;
    public float SteerAngle;
    [Space(10)]
    public float SpeedTank;
    public float MaxSpeed;
    /// <summary>
    /// Largest per-frame change of velocity that still counts as standing still in JamCheck.
    /// </summary>
    public float MaxDeltaVelocity;
    public float TimeClearWarnings;
    public float DistancePoint;

    [HideInInspector]
    public IEnumerator BoostCoroutine;
    [HideInInspector]
    public IEnumerator GuardCoroutine;
    [HideInInspector]
    public IEnumerator MinesCoroutine;


    float TimeDownClearWarnings;

    public float SpeedRotationHead = 10;
    public float DelayShoot = 3;
    /// <summary>
    /// Shot cooldown: Update subtracts deltaTime every frame, so it goes negative between shots;
    /// Shoot fires only at 0 or below and then sets it to DelayShoot.
    /// </summary>
    float DownDelay;
    public float PowerBullet = 2500;
    public bool TurnLeftHead, TurnRightHead, isBrake, EngineWork, canShoot, isGuard, autoControll;


    public GameObject PointCameraShoot;
    public GameObject PointCameraTarget;
    public GameObject HeadTank;
    public GameObject PointShoot, COM;
    public GameObject Bullet, Sparks, Guard, Nitro, Mine, AutoRocket, PointText;
    public AudioClip ShootAudio;
    [Space(10)]


    [HideInInspector]
    public Vector3 LastVelocity;

    public float distToNextPoint;

    public Rigidbody Rigidbody;

    private PhotonView PhotonView;
    #endregion

    /// <summary>
    /// Spawns the floating "+N" text from Map's prefab and anchors it to PointText, which the text
    /// then follows while it fades.
    /// </summary>
    public void MakeCoinText(int countMoney)
    {
        GameObject coinText = Instantiate(Map.Instance.HideAndFlyTextMoney, Vector3.zero, Quaternion.identity);
        coinText.GetComponent<FlyAndHideText>().MyStart(PointText);
        coinText.GetComponent<FlyAndHideText>().t.text = "+" + countMoney;
    }

    #region Unity functions



    void Awake()
    {
        // Remote copies online return here, so a remote copy never becomes Instance.
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !isMine()) return;

        Instance = this;

       

      
        

    }
   

    void Start()
    {



        

        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !isMine())
        {
            gameObject.tag = "OtherPlayer";
            RacersTable.Instance.Racers.Add(new Racer(gameObject, 0));
        }
        HavePower = Powers.No;
        Nitro.SetActive(false);
        Rigidbody = GetComponent<Rigidbody>();
        
        Rigidbody.centerOfMass = COM.transform.localPosition;
        // These stored enumerators are the handles DeactivateAllPowers stops; each activation
        // stores the one it starts.
        BoostCoroutine = ActivateBoostSpeed();
        GuardCoroutine = ActivateGuard();
        MinesCoroutine = ActivateMines();
    }

    public bool isMine()
    {

        if (PhotonView == null)
        {
            PhotonView = GetComponent<PhotonView>();
        }
        return PhotonView.isMine;

    }


    void Control()
    {
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            WheelCollidersFront[i].steerAngle = SteerAngle * ControlTank.Instance.axisX;
        }
    }


    void Update()
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom && !isMine()) return;
        HeadTank.transform.localEulerAngles = new Vector3(0, HeadTank.transform.localEulerAngles.y, 0);
        DownDelay -= Time.deltaTime;
        SpeedTank = Rigidbody.velocity.magnitude * 3.0f;

        if (EngineWork)
        {
            // While the engine works, BrakeTank() recomputes brake torque every frame, reproducing
            // Tormoz's light braking through isBrake.
            BrakeTank();
            ApplyMotorTorque();
            // After the finish the tank steers itself toward the next checkpoint and ignores the
            // buttons.
            if (Map.Instance.isFinished)
            {
                AutoRotation();
            }
            else
            {
                Control();
            }
        }


        if (TurnLeftHead)
        {
            LeftHead();
        }
        if (TurnRightHead)
        {
            RightHead();
        }

        JamCheck();

        JamWarningsClear();
        
        distToNextPoint = Vector3.Distance(gameObject.transform.position, Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position);
    }




    /// <summary>
    /// Slows the tank for 3 seconds with light brakes at 10% of BrakeTorque and a halved MaxSpeed,
    /// restored by dividing by 0.5; for example 60 becomes 30, then 60 again.
    /// </summary>
    public IEnumerator Tormoz()
    {
        BrakeTank(BrakeTorque * 0.1f);
        isBrake = true;
        MaxSpeed = MaxSpeed * 0.5f;
        
        yield return new WaitForSeconds(3);
        MaxSpeed = MaxSpeed / 0.5f;
        isBrake = false;
        BrakeTank(0);
    }

    /// <summary>
    /// Drives every wheel with MotorTurque plus BoostMotorTorque, cut to zero at MaxSpeed. Braking
    /// overrides the cut with full reverse torque and no boost: with MotorTurque 400 and boost 100,
    /// normal is 500, at top speed 0, and braking -400.
    /// </summary>
    void ApplyMotorTorque()
    {
        float torque = MotorTurque;
        float boostTorque = BoostMotorTorque;

        if (SpeedTank >= MaxSpeed)
        {
            torque = 0;
            boostTorque = 0;
        }



        if (Map.Instance.isBreak)
        {
            torque = -MotorTurque;
            boostTorque = 0;
        }

        float finalTorque = (torque + boostTorque);


        for (int i = 0; i < WheelCollidersBack.Length; i++)
        {
            WheelCollidersBack[i].motorTorque = finalTorque;

        }
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            WheelCollidersFront[i].motorTorque = finalTorque;

        }
    }



    IEnumerator TurnOnSparks()
    {
        Sparks.SetActive(true);
        yield return new WaitForSeconds(3);
        Sparks.SetActive(false);
    }


    public void LeftHead()
    {
        HeadTank.transform.eulerAngles = new Vector3(HeadTank.transform.eulerAngles.x, HeadTank.transform.eulerAngles.y - SpeedRotationHead * Time.deltaTime, HeadTank.transform.eulerAngles.z);
    }
    public void RightHead()
    {
        HeadTank.transform.eulerAngles = new Vector3(HeadTank.transform.eulerAngles.x, HeadTank.transform.eulerAngles.y + SpeedRotationHead * Time.deltaTime, HeadTank.transform.eulerAngles.z);
    }

    /// <summary>
    /// Fires only when the cooldown has run out and canShoot is set. Online the bullet is
    /// network-instantiated by resource name so other clients see it; otherwise the local prefab is
    /// spawned. Both then take PointShoot's forward as rotation.
    /// </summary>
    public void Shoot()
    {
        if (DownDelay <= 0 && canShoot)
        {


            GameObject newBullet = null;
            if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
            {
                newBullet = PhotonNetwork.Instantiate("BulletPlayer", PointShoot.transform.position, Quaternion.LookRotation(PointShoot.transform.forward), 0);
            }
            else
            if (PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
            {
                newBullet = Instantiate(Bullet, PointShoot.transform.position, Quaternion.identity);
            }
            newBullet.transform.rotation = Quaternion.LookRotation(PointShoot.transform.forward);

            DownDelay = DelayShoot;

            GetComponent<AudioSource>().PlayOneShot(ShootAudio);
            StartCoroutine(TurnOnSparks());

        }
    }
    /// <summary>
    /// Full brake torque is applied only while the wheels still roll forward (average rpm above 0);
    /// once they stop or turn backward the brakes release so the negative motor torque can reverse
    /// the tank. Not pressed, the brakes keep Tormoz's light torque while it runs.
    /// </summary>
    public void BrakeTank()
    {
        for (int i = 0; i < WheelCollidersBack.Length; i++)
        {
            if (Map.Instance.isBreak)
            {
                if (GetAvarageRpm(WheelCollidersBack) > 0)
                {
                    WheelCollidersBack[i].brakeTorque = BrakeTorque;
                }
                else
                {
                    WheelCollidersBack[i].brakeTorque = 0;
                }
            }
            else
            {
                WheelCollidersBack[i].brakeTorque = isBrake ? BrakeTorque * 0.1f : 0;
            }
        }
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            if (Map.Instance.isBreak)
            {
                if (GetAvarageRpm(WheelCollidersFront) > 0)
                {
                    WheelCollidersFront[i].brakeTorque = BrakeTorque;
                }
                else
                {
                    WheelCollidersFront[i].brakeTorque = 0;
                }
            }
            else
            {
                WheelCollidersFront[i].brakeTorque = isBrake ? BrakeTorque * 0.1f : 0;
            }

        }
    }

    float GetAvarageRpm(WheelCollider[] wC)
    {
        float averageRpm = 0;

        for (int i = 0; i < wC.Length; i++)
        {
            averageRpm += wC[i].rpm;

        }
        averageRpm = averageRpm / wC.Length;

        return averageRpm;

    }

    /// <summary>
    /// Sets one brake torque on every wheel; Tormoz uses it to start and end its light braking.
    /// </summary>
    public void BrakeTank(float value)
    {
        for (int i = 0; i < WheelCollidersBack.Length; i++)
        {

            WheelCollidersBack[i].brakeTorque = value;

        }
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {

            WheelCollidersFront[i].brakeTorque = value;

        }
    }

    
    #endregion


    
    void AutoRotation()
    {

        Vector3 relativeVector = transform.InverseTransformPoint(Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position.x, Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position.y, Map.Instance.PointController.Points[NumCurrentPoint + 1].transform.position.z);
        // x over distance is the sine of the bearing to the point, from -1 to 1: a point straight
        // ahead gives 0, and one directly to the right gives full SteerAngle.
        float newSteer = SteerAngle * (relativeVector.x / relativeVector.magnitude);

        
        
        for (int i = 0; i < WheelCollidersFront.Length; i++)
        {
            WheelCollidersFront[i].steerAngle = newSteer;
        }
    }





    #region Powers
    /// <summary>
    /// Spawns a rocket at the shooting point, turned like PointShoot and given Map's nearest target
    /// to this tank. Offline it also plays the shot sound and sparks. Online it is
    /// network-instantiated, and Creater and Target are set on the returned object.
    /// </summary>
    public void AutoRocketActivate()
    {

        GameObject TargetObject = Map.Instance.GetNearestTarget(gameObject);
        

        if (PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
        {
            GameObject newAutoRocket = Instantiate(AutoRocket, PointShoot.transform.position, Quaternion.identity);
            newAutoRocket.transform.rotation = PointShoot.transform.rotation;
            GetComponent<AudioSource>().PlayOneShot(ShootAudio);
            StartCoroutine(TurnOnSparks());

            AutoRocket AutoRocketNewScript = newAutoRocket.GetComponent<AutoRocket>();
            AutoRocketNewScript.Creater = gameObject;
            AutoRocketNewScript.Target = TargetObject;
        }
        else
        {
            GameObject newAutoRocket = PhotonNetwork.Instantiate("AutoRocket", PointShoot.transform.position,
                Quaternion.identity, 0);
            newAutoRocket.transform.rotation = PointShoot.transform.rotation;
            AutoRocket AutoRocketNewScript = newAutoRocket.GetComponent<AutoRocket>();
            AutoRocketNewScript.Creater = gameObject;
            AutoRocketNewScript.Target = TargetObject;
        }

    }
    /// <summary>
    /// Online, the other clients are told first so their copy of this tank runs the same power;
    /// then any running power is stopped and this one starts here. The boost and guard activations
    /// follow the same order.
    /// </summary>
    public void MinesActivate()
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            int key = RacersTable.Instance.GetKeyRacer(gameObject);
            PhotonView.RPC("MinesActivatePUN", PhotonTargets.Others, key);
        }

        DeactivateAllPowers();
        StartCoroutine(MinesCoroutine = ActivateMines());

    }
    public void BoostSpeedActivate()
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            int key = RacersTable.Instance.GetKeyRacer(gameObject);
            PhotonView.RPC("BoostActivatePUN", PhotonTargets.Others, key);
        }

        DeactivateAllPowers();
        StartCoroutine(BoostCoroutine = ActivateBoostSpeed());

    }
    public void GuardActivate()
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            int key = RacersTable.Instance.GetKeyRacer(gameObject);
            PhotonView.RPC("GuardActivatePUN", PhotonTargets.Others, key);
        }

        DeactivateAllPowers();
        StartCoroutine(GuardCoroutine = ActivateGuard());
    }

    IEnumerator ActivateBoostSpeed()
    {
        // Raises MaxSpeed by half and adds a quarter of MotorTurque as extra torque for 15
        // seconds: MaxSpeed 60 and MotorTurque 400 give 90 and an extra 100. DeactivateAllPowers
        // treats a positive BoostMotorTorque as the sign that this boost is active.
        MaxSpeed = MaxSpeed * 1.5f;
        BoostMotorTorque = MotorTurque * 0.25f;

        Nitro.SetActive(true);
        yield return new WaitForSeconds(15f);
        MaxSpeed = MaxSpeed / 1.5f;
        Nitro.SetActive(false);
        BoostMotorTorque = 0;
    }

    IEnumerator ActivateGuard()
    {

        isGuard = true;
        Guard.SetActive(true);

        yield return new WaitForSeconds(15f);
        Guard.SetActive(false);
        isGuard = false;
    }

    /// <summary>
    /// Drops 3 mines, one per second, 0.25 above the tank's position; online only the tank's owner
    /// drops them, network-instantiated so every client sees them.
    /// </summary>
    IEnumerator ActivateMines()
    {
        if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
        {
            for (int i = 0; i < 3; i++)
            {
                if (isMine()) PhotonNetwork.Instantiate("Mine", new Vector3(transform.position.x, transform.position.y + 0.25f, transform.position.z), Quaternion.identity, 0);
                yield return new WaitForSeconds(1);
            }
        }
        else
        if (PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
        {

            for (int i = 0; i < 3; i++)
            {
                Instantiate(Mine, new Vector3(transform.position.x, transform.position.y + 0.25f, transform.position.z), Quaternion.identity);
                yield return new WaitForSeconds(1);
            }
         
        }
    }




    /// <summary>
    /// Stops the running powers through their stored enumerators, and undoes what a stopped boost
    /// or guard would have reset at its end: MaxSpeed, BoostMotorTorque, isGuard and the visuals.
    /// </summary>
    void DeactivateAllPowers()
    {
        // StopCoroutine needs the enumerator that was started; Start fills these fields first, so
        // this must not run before Start.
        StopCoroutine(GuardCoroutine);
        StopCoroutine(BoostCoroutine);
        StopCoroutine(MinesCoroutine);
        // A positive BoostMotorTorque means a boost was mid-run: MaxSpeed 90 goes back to 60.
        if (BoostMotorTorque > 0) MaxSpeed = MaxSpeed / 1.5f;
        BoostMotorTorque = 0;
        isGuard = false;
        Nitro.SetActive(false);
        Guard.SetActive(false);
    }

    #endregion

    #region PUN functions



    /// <summary>
    /// Runs on the other clients' copy of the sending tank, so its shield shows and isGuard is set
    /// there too.
    /// </summary>
    [PunRPC]
    public void GuardActivatePUN(int key)
    {
        DeactivateAllPowers();
        StartCoroutine(GuardCoroutine = ActivateGuard());

    }
    /// <summary>
    /// The remote copy gets the boost visuals and MaxSpeed change, though its Update returns early
    /// and applies no torque.
    /// </summary>
    [PunRPC]
    public void BoostActivatePUN(int key)
    {
        DeactivateAllPowers();
        StartCoroutine(BoostCoroutine = ActivateBoostSpeed());

    }
    /// <summary>
    /// The remote copy runs the mine loop, which spawns nothing there because isMine is false.
    /// </summary>
    [PunRPC]
    public void MinesActivatePUN(int key)
    {
        DeactivateAllPowers();
        StartCoroutine(MinesCoroutine = ActivateMines());

    }
    

    #endregion


    #region Jam functions



    /// <summary>
    /// Counts the clear timer down only while warnings exist. JamCheck runs just before this in
    /// Update and refills the timer on each stuck frame, and any moving frame already zeroes the
    /// count.
    /// </summary>
    public void JamWarningsClear()
    {
        if(CountWarnings > 0)
        {
            TimeDownClearWarnings -= Time.deltaTime;
            if(TimeDownClearWarnings <= 0)
            {
                CountWarnings = 0;
            }
        }
    }



    /// <summary>
    /// A frame counts as stuck when velocity changed less than MaxDeltaVelocity since the last
    /// recorded value, the engine works, Tormoz is not braking and speed is under 1 m/s. Stuck
    /// frames return without updating LastVelocity, so later frames compare against the last moving
    /// velocity.
    /// </summary>
    public void JamCheck()
    {
        // The prompt is set from the count before this frame's check, so it appears on the frame
        // after the 80th stuck one.
        if (CountWarnings >= 80)
        {
            Map.Instance.BckOnTrck.SetActive(true);
        }
        else
        {
            Map.Instance.BckOnTrck.SetActive(false);
        }

        if (Vector3.Distance(LastVelocity, Rigidbody.velocity) < MaxDeltaVelocity && EngineWork && !isBrake)
        {

            if (Rigidbody.velocity.magnitude < 1)
            {
                TimeDownClearWarnings = TimeClearWarnings;
                CountWarnings++;
                return;
            }
        }
        CountWarnings = 0;
        LastVelocity = GetComponent<Rigidbody>().velocity;
    }





    #endregion
}
