/*
 * Builds the menu scene in code: manager objects, a camera rig carrying both Menu and Play, four
 * display tanks, a room controller with its PhotonView, and one root canvas. Nested canvases under
 * that canvas hold each window. Components are created first and their fields filled as the UI is
 * made, so the button handlers are closures over menu, play, shop, room and lottery. Off switches
 * the windows off at creation, leaving the top bar, the navigation buttons and the first display
 * tank visible until handlers show other parts. RoomButtonPrefab builds the template for room-list
 * entries and registers it with Engine.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Scene 0, the menu, as its scene file would hold it: the managers, the camera rig with Menu and
/// Play, the garage's display tanks, and the canvases of the home, garage, play, multiplayer,
/// lottery and energy-warning windows.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        Obj("HandlerComponents", null).AddComponent<HandlerComponents>();
        Obj("AdvertiseService", null).AddComponent<AdvertiseService>();
        GameObject music = Obj("BackgroundMusic", null);
        music.AddComponent<AudioSource>();
        music.AddComponent<BackgroundMusic>();

        // The rig starts at PointCameraMain's position (0,3,-8); PointCameraShop at (4,2,-5) is
        // the other point handed to Menu at the end of Build.
        GameObject pointMain = Obj("PointCameraMain", null, 0, 3, -8);
        GameObject pointShop = Obj("PointCameraShop", null, 4, 2, -5);
        GameObject rig = Obj("MainCamera", null, 0, 3, -8);
        // The tag lets lookups by "MainCamera" find this rig.
        rig.tag = "MainCamera";
        rig.AddComponent<Camera>();
        // Menu and Play share the rig object; the handlers below reach them through these locals.
        Menu menu = rig.AddComponent<Menu>();
        Play play = rig.AddComponent<Play>();

        GameObject tankPoint = Obj("TankPoint", null, 4, 0, 0);
        GameObject[] tanks = new GameObject[4];
        string[] names = { "TankRed", "TankBlue", "TankGreen", "TankPurple" };
        for (int i = 0; i < 4; i++)
        {
            // TankPoint and all four display tanks sit at (4,0,0), so whichever tank is active
            // appears there; gravity is off so they stay put.
            tanks[i] = Obj(names[i], null, 4, 0, 0);
            tanks[i].AddComponent<Rigidbody>().useGravity = false;
            // The label is a child of its tank, so only the active tank's "Tank N" label reaches
            // the screen text.
            Label("Showroom", tanks[i], "Tank " + (i + 1));
            // Only TankRed starts active.
            if (i > 0) tanks[i].SetActive(false);
        }

        GameObject roomObject = Obj("RoomController", null);
        // View ID 1. play.PhotonView is set to this same view further down, so Play and the room
        // controller share it.
        PhotonView roomView = View(roomObject, 1);
        RoomController room = roomObject.AddComponent<RoomController>();

        GameObject canvas = UI("Canvas", null);
        ShopTanks shop = canvas.AddComponent<ShopTanks>();
        Lottery lottery = canvas.AddComponent<Lottery>();
        MoneyUI money = canvas.AddComponent<MoneyUI>();
        // The lottery's sound source and its two clips also sit on the root canvas.
        lottery.AudioSource = canvas.AddComponent<AudioSource>();
        lottery.SoundCoins = new AudioClip("Coins");
        lottery.SoundEnergy = new AudioClip("Energy");

        // Top bar and navigation.
        money.textsMoney = new[] { Label("Money", canvas, "") };
        money.textEnergy = Label("Energy", canvas, "");
        // The energy timer box starts hidden; showing it is left to other code.
        GameObject energyBox = Off(UI("EnergyBox", canvas));
        Label("EnergyTimer", energyBox, "");
        Button("AddMoney", canvas, menu.AddMoney);
        // The Images are kept so Menu can recolor the navigation buttons. SetWindow numbers the
        // windows 0 home, 1 garage, 2 play and 3 lottery.
        menu.ImageButtonHome = Button("Home", canvas, () => menu.SetWindow(0)).GetComponent<Image>();
        menu.ImageButtonGarage = Button("Garage", canvas, () => menu.SetWindow(1)).GetComponent<Image>();
        menu.ImageButtonPlay = Button("Play", canvas, () => menu.SetWindow(2)).GetComponent<Image>();
        menu.ButtonLottery = Button("Lottery", canvas, () => menu.SetWindow(3)).gameObject;

        // Garage.
        shop.LeftButton = Button("Left", canvas, shop.Left);
        shop.RightButton = Button("Right", canvas, shop.Right);
        // Left and Right start hidden.
        shop.LeftButton.gameObject.SetActive(false);
        shop.RightButton.gameObject.SetActive(false);
        GameObject shopPanel = Off(UI("ShopPanel", canvas));
        shop.Buy = Button("Buy", shopPanel, shop.BuyTank);
        // BuyText is a child of Buy, so it hides along with the button.
        shop.BuyText = Label("BuyText", shop.Buy.gameObject, "Buy");
        shop.CostText = Label("Cost", shopPanel, "");
        // Stat bars are 200 wide; Bar makes each 20 high.
        shop.BarMaxSpeed = Bar("BarMaxSpeed", shopPanel, 200);
        shop.BarBoost = Bar("BarBoost", shopPanel, 200);
        shop.BarControllability = Bar("BarControllability", shopPanel, 200);
        shop.BarClutch = Bar("BarClutch", shopPanel, 200);
        // Index order matches the names: 0 red, 1 blue, 2 green, 3 purple.
        shop.TankRed = tanks[0];
        shop.TankBlue = tanks[1];
        shop.TankGreen = tanks[2];
        shop.TankPurple = tanks[3];
        shop.TankPoint = tankPoint;

        // Play: the mode choice, single player and multiplayer.
        GameObject canvasPlay = Off(UI("CanvasPlay", canvas));
        // Single sets game mode 1 and opens the single-player choices; Multiplayer only sets mode
        // 0.
        Button("Single", canvasPlay, () => { menu.SetGameMode(1); play.SelectSingleplayer(); });
        Button("Multiplayer", canvasPlay, () => menu.SetGameMode(0));
        play.LoadingMultiplayerText = Label("LoadingMultiplayer", canvasPlay, "Connecting...");
        // The "Connecting..." text starts hidden.
        play.LoadingMultiplayerText.gameObject.SetActive(false);

        GameObject canvasSingle = Off(UI("CanvasSingleplayer", canvas));
        // Difficulty indices run 0 to 2 for Easy, Normal and Hard.
        play.buttonsDifficultiys = new[]
        {
            Button("Easy", canvasSingle, () => play.SetDifficulitys(0)).gameObject,
            Button("Normal", canvasSingle, () => play.SetDifficulitys(1)).gameObject,
            Button("Hard", canvasSingle, () => play.SetDifficulitys(2)).gameObject,
        };
        play.buttonsMap = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // level copies i+1 for each closure, so Map1 loads level 1 up to Map4 loading level 4,
            // the track scene indices. The map buttons start hidden.
            int level = i + 1;
            play.buttonsMap[i] = Off(Button("Map" + level, canvasSingle, () => menu.LoadLevel(level)).gameObject);
        }
        Button("BackSingle", canvasSingle, play.BackSingle);

        GameObject canvasMulti = Off(UI("CanvasMultiplayer", canvas));
        // The first multiplayer step: create a room or find rooms, and FindRooms switches to step
        // 1.
        play.srmGOs = new[]
        {
            Button("CreateRoom", canvasMulti, play.CreateRoom).gameObject,
            Button("FindRooms", canvasMulti, () => play.SetWindowMultiplayer(1)).gameObject,
        };
        play.ParentListRoom = UI("RoomList", canvasMulti);
        play.Connect = Button("Connect", canvasMulti, play.JoinRoom);
        // The room-list step: list, Connect, Refresh and Back, and Back returns to step 0.
        play.srGOs = new[]
        {
            play.ParentListRoom,
            play.Connect.gameObject,
            Button("RefreshRooms", canvasMulti, play.RefreshListRooms).gameObject,
            Button("BackRooms", canvasMulti, () => play.SetWindowMultiplayer(0)).gameObject,
        };
        GameObject roomPanel = UI("RoomPanel", canvasMulti);
        play.rGos = new[] { roomPanel };
        room.TextPlayers = new Text[4];
        for (int i = 0; i < 4; i++) room.TextPlayers[i] = Label("Player" + (i + 1), roomPanel, "-----");
        room.Maps = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Room maps are 0-based, so RoomMap1 calls SelectMap(0), while Map1 above loads level
            // 1.
            int map = i;
            room.Maps[i] = Button("RoomMap" + (i + 1), roomPanel, () => room.SelectMap(map)).gameObject;
            // Each room map button holds a hidden "Selected" label as its child.
            Off(Label("Selected", room.Maps[i], "Map " + (i + 1)).gameObject);
        }
        room.ButtonStartRace = Button("StartRace", roomPanel, play.StartGame);
        // All three multiplayer steps start hidden; the handlers show one at a time.
        foreach (GameObject go in play.srmGOs) go.SetActive(false);
        foreach (GameObject go in play.srGOs) go.SetActive(false);
        roomPanel.SetActive(false);
        Label("Latency", canvasMulti, "").gameObject.AddComponent<GetPingUI>();
        play.CanvasPlay = canvasPlay;
        play.CanvasSingleplayer = canvasSingle;
        play.CanvasMultiplayer = canvasMulti;
        play.PhotonView = roomView;
        // Room-list entries are made from this prefab.
        play.PrefabButtonRoom = RoomButtonPrefab();

        // Lottery.
        GameObject canvasLottery = Off(UI("CanvasLottery", canvas));
        lottery.introGOs = new[]
        {
            Label("LotteryInfo", canvasLottery, "Pick two matching chests: 150 coins a game").gameObject,
            Button("StartLottery", canvasLottery, lottery.StartGame).gameObject,
        };
        // The lottery game gets an empty list of extra objects.
        lottery.gameGos = new GameObject[0];
        lottery.Chests = new GameObject[9];
        // One set of five sprites is shared by all nine chests.
        Sprite closed = new Sprite("Chest"), blue = new Sprite("Blue"), red = new Sprite("Red"), green = new Sprite("Green"), black = new Sprite("Black");
        for (int i = 0; i < 9; i++)
        {
            // Made without a handler; chest.Open is added once the Chest component exists.
            Button b = Button("Chest" + (i + 1), canvasLottery, null);
            Chest chest = b.gameObject.AddComponent<Chest>();
            b.onClick.AddListener(chest.Open);
            chest.ChestSprite = closed;
            chest.Blue = blue;
            chest.Red = red;
            chest.Green = green;
            chest.Black = black;
            // Each chest shows the closed sprite and starts hidden.
            b.GetComponent<Image>().sprite = closed;
            lottery.Chests[i] = Off(b.gameObject);
        }

        // Out of energy.
        GameObject warning = Off(UI("CanvasWarningEnergy", canvas));
        Label("Warning", warning, "No energy left: watch a video for one more");
        // WatchAd calls GivePrize, CloseWarning hides the warning.
        Button("WatchAd", warning, menu.GivePrize);
        Button("CloseWarning", warning, menu.HideWarningEnergy);

        menu.pointCameraMain = pointMain;
        menu.pointCameraShop = pointShop;
        menu.CanvasPlay = canvasPlay;
        menu.CanvasLottery = canvasLottery;
        menu.EnergyRefreshBOX = energyBox;
        menu.CanvasWarningEnergy = warning;
        // The active navigation color is (1, 0.8, 0.2), the inactive one white.
        menu.ColorActiveButton = new Color(1f, 0.8f, 0.2f);
        menu.ColorDeactiveButton = Color.white;
        // ShopUI lists only the shop panel.
        menu.ShopUI = new[] { shopPanel };
    }

    static GameObject RoomButtonPrefab()
    {
        // Given a RectTransform at creation to act as UI, and no parent, so it stays outside the
        // canvas.
        GameObject go = new GameObject("RoomButton", typeof(RectTransform));
        go.AddComponent<Image>();
        ObjectRoomInfo info = go.AddComponent<ObjectRoomInfo>();
        // Clicking an entry calls SelectRoom on that entry's own ObjectRoomInfo.
        go.AddComponent<Button>().onClick.AddListener(info.SelectRoom);
        info.textRoomName = Label("RoomName", go, "");
        info.TextCountPlayers = Label("RoomPlayers", go, "");
        Engine.MakePrefab(go);
        return go;
    }
}
