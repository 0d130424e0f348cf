/*
 * Runs the race scene through a static Instance set in Awake. It spawns the local tank and AI
 * tanks on free spawn points and registers racers in the shared RacersTable list. It ends the race
 * once a lap count reaches CountCircle and pays a prize based on the player's place and the
 * difficulty. It also routes UI buttons to the player's TankPhysicsController and reloads scenes
 * on replay. The spawn points' isFree flags are shared state: GetFreePoint claims one per call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Map : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other scripts must not read it before this object has awoken.
    /// </summary>
    public static Map Instance = null;

    public PointController PointController;
    public roadType RoadType;
    public int CountCircle = 1;

    public GameObject TankRed, TankBlue, TankGreen, TankPurple;
    public GameObject CanvasControl;
    public GameObject CanvasFinish;
    public GameObject TankAI;
    public GameObject HideAndFlyTextMoney;
    public GameObject BckOnTrck;

    //Buttons
    public Image IconButtonPower;
    public Button ButtonPower;

    //POWERS
    public Sprite GuardIcon;
    public Sprite BoostIcon;
    public Sprite MineIcon;
    public Sprite AutoRocketIcon;

    //Texts
    public Text NumPointPlayer, CurrentCyrcle, MaxCyrcle, NumPointPlayerFinish, CountPrize;

    //Settings
    public Color Sand, Asphalt;
    public GameObject[] PointsSpawn;

    //Other
    public PhotonView PhotonView;
    public GameObject Canvas3D;

    //variebles
    public bool isFinished;
    public bool isBreak;


    private RacersTable RacersTable;

    void Awake()
    {
        Instance = this;
        RacersTable = this.gameObject.GetComponent<RacersTable>();
    }

    void Start()
    {
        MaxCyrcle.text = CountCircle + "";
    }

    public void BackOnTrack()
    {
        // Zeroing velocity keeps the tank from carrying its old momentum after it is teleported.
        TankPhysicsController.Instance.Rigidbody.velocity = new Vector3(0, 0, 0);
        // After the last checkpoint the counter is -1, which stands for that checkpoint.
        int point = TankPhysicsController.Instance.NumCurrentPoint;
        if (point < 0) point = PointController.Points.Length - 1;
        TankPhysicsController.Instance.transform.position = PointController.Points[point].transform.position;
        TankPhysicsController.Instance.transform.rotation = PointController.Points[point].transform.rotation;
        // Clearing the warnings keeps the stuck counter from firing again straight after the
        // reset.
        TankPhysicsController.Instance.CountWarnings = 0;
    }


    public GameObject GetNearestTarget(GameObject sourceGO)
    {
        // Used as a pair: x holds the best distance so far, y the index of that racer.
        Vector2 closestTarget = Vector2.zero;


        // Seeds the search with the first racer that is not sourceGO. If every entry is sourceGO,
        // y stays 0 and entry 0 is returned.
        for (int i = 0; i < RacersTable.Instance.Racers.Count; i++)
        {
            if (RacersTable.Instance.Racers[i].go != sourceGO)
            {
                closestTarget.x = Vector3.Distance(RacersTable.Instance.Racers[i].go.transform.position, sourceGO.transform.position);
                closestTarget.y = i;
                break;
            }
        }

        // Example: racers at distances 12, 5 and 8 from sourceGO end with x = 5 and y pointing at
        // that racer; a tie keeps the earlier index because the check is strict.
        for (int i = 0; i < RacersTable.Instance.Racers.Count; i++)
        {
            if (
                RacersTable.Instance.Racers[i].go != sourceGO &&
                Vector3.Distance(RacersTable.Instance.Racers[i].go.transform.position, sourceGO.transform.position) < closestTarget.x
                )
            {
                closestTarget.x = Vector3.Distance(RacersTable.Instance.Racers[i].go.transform.position, sourceGO.transform.position);
                closestTarget.y = i;
            }
        }
        return RacersTable.Instance.Racers[(int)closestTarget.y].go;
    }


    public void Finish(int num, int money)
    {
        // Guards against a second finish, for example when several racers cross after the race has
        // ended.
        if (isFinished) return;
        // Hands the player's tank over to automatic control once the race ends.
        TankPhysicsController.Instance.autoControll = true;
        PauseHandler.Instance.SetActiveOtherCanvases(false);
        CanvasFinish.SetActive(true);
        isFinished = true;
        NumPointPlayerFinish.text = "You came " + num;
        CountPrize.text = "+" + money + " money";
    }

    public void Replay()
    {
        // Restores normal time in case the game was paused when the button was pressed.
        Time.timeScale = 1;
        // Offline the same scene reloads; in a room the game goes back to the menu scene.
        if (PhotonNetwork.offlineMode || !PhotonNetwork.inRoom)
        {
            C_Loader.Instance.LoadLevel(SceneManager.GetActiveScene().buildIndex);
            return;
        }
        C_Loader.Instance.LoadLevel((int)GameManager.ArrayNameScene.Game);
    }

    public void Next()
    {
        Time.timeScale = 1;
        C_Loader.Instance.LoadLevel((int)GameManager.ArrayNameScene.Game);
    }

    public void Spawn()
    {

        // A TankID outside 1 to 4 spawns no player tank, but AI tanks still fill the field.
        switch (C_TankEquip.Instance.TankID)
        {
            case 1:
                SpawnTank(TankRed);
                break;
            case 2:
                SpawnTank(TankBlue);
                break;
            case 3:
                SpawnTank(TankGreen);
                break;
            case 4:
                SpawnTank(TankPurple);
                break;
        }

        // AI tanks add themselves to Racers in their own Start, which Unity runs after this loop.
        // Count therefore stays fixed here: with one racer already registered, three AI tanks are
        // spawned.
        for (int i = 0; i < (4 - RacersTable.Instance.Racers.Count); i++)
        {
            int freePoint = GetFreePoint();
            // When every spawn point is taken, that AI tank is skipped.
            if (freePoint == -1)continue;

            Instantiate(TankAI, PointsSpawn[freePoint].transform.position, PointsSpawn[freePoint].transform.rotation);
        }

    }
    
    GameObject SpawnTank(GameObject prefab)
    {
        GameObject player = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        // Claims the first free spawn point, so the player gets the lowest-indexed free slot.
        int freePoint = GetFreePoint();

        player.transform.position = PointsSpawn[freePoint].transform.position;
        player.transform.rotation = PointsSpawn[freePoint].transform.rotation;
        // Registers the player in the shared racer list with a starting value of 0.
        RacersTable.Instance.Racers.Add(new Racer(player, 0));
        return player;
    }

    public void CheckFinish(bool isPlayer, int count)
    {
        if (isFinished) return;
        // Reads the local player's current place, whatever racer's lap triggered this call.
        int num = GetNumPointPlayer();
        int prz = 0;
        // The race ends for this client when any racer's lap count reaches CountCircle. The place
        // shown and paid is the local player's place at that moment.
        if (count == CountCircle)
        {
            if (isPlayer)
            {
                prz = GivePrize(num);
            }
            else
            {
                prz = GivePrize(num);
            }
            Finish(num, prz);
        }
    }

    float Precent(int num)
    {
        // Maps a place to a share of the prize: 1st gets 1, 2nd 0.75, 3rd 0.5, 4th 0.25, any other
        // value 1.
        switch (num)
        {
            case 1:
                return 1;
            case 2:
                return 0.75f;
            case 3:
                return 0.50f;
            case 4:
                return 0.25f;
            default:
                return 1;
        }
    }
    int GivePrize(int num)
    {
        float Prec = Precent(num);
        int prz = 0;
        // Base prize is 100, 250 or 500 by difficulty. Example: Normal in 3rd place gives
        // RoundToInt(250 × 0.5) = 125. Any other difficulty value leaves 0.
        switch (C_Difficulty.Instance.Difficulty)
        {
            case C_Difficulty.Difficultys.Easy:
                prz = Mathf.RoundToInt(100 * Prec);
                break;
            case C_Difficulty.Difficultys.Normal:
                prz = Mathf.RoundToInt(250 * Prec);
                break;
            case C_Difficulty.Difficultys.Hard:
                prz = Mathf.RoundToInt(500 * Prec);
                break;
        }
        // The prize is saved through C_Money before it is returned for display.
        C_Money.Instance.GiveAndSaveMoney(prz);
        return prz;
    }

    public void ActivatePower()
    {
        // Dispatches the held power to the player's tank. Powers.No matches no case, so nothing is
        // activated.
        TankPhysicsController.Powers power = TankPhysicsController.Instance.HavePower;

        switch (power)
        {
            case TankPhysicsController.Powers.Boost:
                TankPhysicsController.Instance.BoostSpeedActivate();
                break;
            case TankPhysicsController.Powers.Guard:
                TankPhysicsController.Instance.GuardActivate();
                break;
            case TankPhysicsController.Powers.Mines:
                TankPhysicsController.Instance.MinesActivate();
                break;
            case TankPhysicsController.Powers.AutoRocket:
                TankPhysicsController.Instance.AutoRocketActivate();
                break;
        }
        //вызываем этот метод тут, чтобы разово убирать кнопку, сразу как активировал поверку
        TankPhysicsController.Instance.HavePower = TankPhysicsController.Powers.No;
        // With HavePower now No, the refresh hides the power button.
        RefreshPowerButton();
    }


    public void Shoot()
    {
        TankPhysicsController.Instance.Shoot();
    }

    public void SetLeftHeadTank(bool value)
    {
        TankPhysicsController.Instance.TurnLeftHead = value;
    }

    public void SetRightHeadTank(bool value)
    {
        TankPhysicsController.Instance.TurnRightHead = value;
    }

    public void Break(bool value)
    {
        // Keeps a copy of the brake state here and forwards it to the player's tank.
        isBreak = value;
        TankPhysicsController.Instance.isBrake = value;
    }

    public void RefreshPowerButton()
    {
        TankPhysicsController.Powers power = TankPhysicsController.Instance.HavePower;

        switch (power)
        {
            case TankPhysicsController.Powers.Boost:
                ButtonPower.gameObject.SetActive(true);
                IconButtonPower.sprite = BoostIcon;
                break;
            case TankPhysicsController.Powers.Guard:
                ButtonPower.gameObject.SetActive(true);
                IconButtonPower.sprite = GuardIcon;
                break;
            case TankPhysicsController.Powers.Mines:
                ButtonPower.gameObject.SetActive(true);
                IconButtonPower.sprite = MineIcon;
                break;
            case TankPhysicsController.Powers.AutoRocket:
                ButtonPower.gameObject.SetActive(true);
                IconButtonPower.sprite = AutoRocketIcon;
                break;
            case TankPhysicsController.Powers.No:
                ButtonPower.gameObject.SetActive(false);
                break;
        }
    }

    public void RefreshNumPointPlayer()
    {
        int key = RacersTable.GetKeyPlayer();

        int NumPoint = RacersTable.Instance.GetNumPointPlayer(key);
        // lastNum caches the last shown place, so the label is rewritten only when the place
        // changes.
        if (NumPoint != RacersTable.Instance.lastNum)
        {
            NumPointPlayer.text = NumPoint + "";
            RacersTable.Instance.lastNum = NumPoint;
        }
    }

    int GetNumPointPlayer()
    {
        int key = RacersTable.GetKeyPlayer();
        return RacersTable.Instance.GetNumPointPlayer(key);
    }


    public void SpawnMeMethod(int point)
    {
        // Unknown TankIDs leave the name empty.
        string PathTank = string.Empty;
        switch (C_TankEquip.Instance.TankID)
        {
            case 1:
                PathTank = "TankRed";
                break;
            case 2:
                PathTank = "TankBlue";
                break;
            case 3:
                PathTank = "TankGreen";
                break;
            case 4:
                PathTank = "TankPurple";
                break;
        }
        // Spawned by prefab name through PhotonNetwork, so the tank exists on all clients. The
        // spawn point is given by the caller and is not claimed through GetFreePoint.
        GameObject player = PhotonNetwork.Instantiate(PathTank, Vector3.zero, Quaternion.identity, 0);
        player.transform.position = PointsSpawn[point].transform.position;
        player.transform.rotation = PointsSpawn[point].transform.rotation;
        RacersTable.Instance.Racers.Add(new Racer(player, 0));
    }

    public int GetFreePoint()
    {
        // Returns -1 when no point is free.
        int point = -1;

        for (int i = 0; i < PointsSpawn.Length; i++)
        {
            if (PointsSpawn[i].GetComponent<PointSpawn>().isFree)
            {
                point = i;
                // Marks the point taken at once, so repeated calls hand out different points.
                PointsSpawn[i].GetComponent<PointSpawn>().isFree = false;
                break;
            }
        }
        return point;
    }

    public enum roadType { Sand, Asphalt }
}
