/*
 * Drives the main menu by switching between the home, garage, play and lottery windows, easing the
 * camera between two anchor points, and spending or granting energy. SetWindow is the entry point
 * for window changes. It toggles canvases and shop controls, drives ShopTanks and Play through
 * their static instances, then recolours the tab buttons through RefreshUI. Start attaches Prize
 * to the advert reward event and opens the home window at the end of the first frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour {
	//Instance
	public static Menu InstanceMenu = null;
	//Objectos
	public Windows Window;
	public GameObject pointCameraMain;
	public GameObject pointCameraShop;
	public GameObject CanvasPlay;
	public GameObject CanvasLottery;
	public GameObject ButtonLottery;
    public GameObject EnergyRefreshBOX;
    public GameObject CanvasWarningEnergy;
    public Image ImageButtonHome;
	public Image ImageButtonGarage;
	public Image ImageButtonPlay;
	public Text NameTank;
    public Text EnergyCount;
	public Color ColorActiveButton;
	public Color ColorDeactiveButton;
	public GameObject[] ShopUI;
	private Play Play;

    /// <summary>
    /// Lerp factor per second. At 5 and 60 frames per second, each frame closes about 8% of the
    /// remaining distance to the target point.
    /// </summary>
    public float speedCamera = 5;

	public enum Windows{
		Home,
		Garage,
		Play,
		Lottery,
	}

	void Awake () {
		InstanceMenu = this;
	}

	void Start () {
		Play = GetComponent<Play> ();
		StartCoroutine(DelayStart ());
        // Prize handles AdvertiseService's Reward event, and it is the only place in this class
        // that adds energy.
        AdvertiseService.Instance.Reward += new AdvertiseService.MetodeContainer(Prize);
	}
    void Prize()
    {
				// Grants one energy, saves it, refreshes the money display and closes the
				// no-energy warning that SetWindow(2) may have opened.
				C_Money.Instance.Energy+=1;
				C_Money.Instance.SaveEnergy();
				MoneyUI.Instance.Refresh();
				HideWarningEnergy();
    }

	IEnumerator DelayStart(){
		// Waiting for the end of the frame lets the singletons used by SetWindow finish this
		// frame's Awake and Start first.
		yield return new WaitForEndOfFrame ();
		SetWindow (0);
		RefreshUI ();
	}

	void Update () {
        // Eases toward the shop anchor while the garage is open, and toward the main anchor in
        // every other window.
        if (Window == Windows.Garage)
        {
            transform.position = Vector3.Lerp(transform.position, pointCameraShop.transform.position, speedCamera * Time.deltaTime);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, pointCameraMain.transform.position, speedCamera * Time.deltaTime);
        }
	}

	/// <summary>
	/// Any value outside 0 to 3 maps to Home.
	/// </summary>
	Windows ConvertIntToWindow(int value){
		switch(value){
		case 0:return Windows.Home;
		case 1:return Windows.Garage;
		case 2:return Windows.Play;
		case 3:return Windows.Lottery;
		default:return Windows.Home;
		}
	}

    public void HideWarningEnergy()
    {
				CanvasWarningEnergy.SetActive(false);
    }

    public void GivePrize(){
				//Show
				AdvertiseService.Instance.ShowRewardedVideo();
	}

	public void SetWindow(int value){
		// Re-selecting the current window does nothing. A value outside 0 to 3 also converts to
		// Home, so it returns here while Home is current. Otherwise no case matches and only
		// RefreshUI runs.
		if (ConvertIntToWindow (value) == Window)
			return;
		switch(value){
		// Home and Garage both hide the multiplayer canvas and disconnect from Photon before
		// showing their own content.
		case 0:
			Play.Instance.HideCanvasMultiplayer();
			PhotonNetwork.Disconnect();
			Window = Windows.Home;
			SetActiveSticksShop (false);
			SetActiveShopUI(false);
			RefreshTankHome ();
			CanvasPlay.SetActive(false);
			Play.Instance.CanvasSingleplayer.SetActive(false);
			CanvasLottery.SetActive(false);
			ButtonLottery.SetActive(true);
			break;
		case 1:
			Play.Instance.HideCanvasMultiplayer();
			PhotonNetwork.Disconnect();
			Window = Windows.Garage;
			// Entering the garage always starts the carousel at tank 1, before the refresh
			// coroutines read TankSelect.
			ShopTanks.Instance.TankSelect = 1;
			SetActiveSticksShop(true);
			SetActiveShopUI(true);
			StartCoroutine(ShopTanks.Instance.RefreshTank());
			StartCoroutine(ShopTanks.Instance.RefreshButtonBuy());
			StartCoroutine(ShopTanks.Instance.RefreshCostText());
			ShopTanks.Instance.UpdateSticks();
			CanvasPlay.SetActive(false);
			Play.Instance.CanvasSingleplayer.SetActive(false);
			CanvasLottery.SetActive(false);
			ButtonLottery.SetActive(true);
			break;
		case 2:
			// With no owned tank or nothing equipped, the player is sent to the garage instead,
			// and that call does its own RefreshUI.
			if(C_Armory.Instance.Tanks.Count == 0 || C_TankEquip.Instance.TankID == 0){
				SetWindow (1);
				return;
			}
			//Check Energy
			if(C_Money.Instance.Energy <= 0){
				//Show info
				CanvasWarningEnergy.gameObject.SetActive (true);
				// Without energy, only the warning is shown. Window stays unchanged and the tab
				// colours are left as they were.
				return;
			}

			Window = Windows.Play;
			SetActiveSticksShop(false);
			SetActiveShopUI(false);
			CanvasPlay.SetActive(true);	
			// The play window always opens on the room-mode choice.
			global::Play.Instance.WindowMultiplayer = global::Play.WindowsMultiplayer.SelectRoomMode;
			CanvasLottery.SetActive(false);
			ButtonLottery.SetActive(true);

			break;
		case 3:
			// Lottery does not disconnect from Photon. RefreshUI has no Lottery case, so the tab
			// colours stay as they were.
			Window = Windows.Lottery;
			SetActiveSticksShop(false);
			SetActiveShopUI(false);
			CanvasPlay.SetActive(false);
			Play.Instance.CanvasSingleplayer.SetActive(false);
			CanvasLottery.SetActive(true);
			ButtonLottery.SetActive(false);
			global::Lottery.Instance.Window = global::Lottery.Windows.Intro;
			global::Lottery.Instance.RefreshWindow();
			break;
		}
		RefreshUI ();
	}

	/// <summary>
	/// 0 selects multiplayer and any other value selects singleplayer.
	/// </summary>
	public void SetGameMode(int value){
		if (value == 0) {
			Play.SelectModeGame(global::Play.ModesGame.Multiplayer);
		} else {
			Play.SelectModeGame(global::Play.ModesGame.Singleplayer);
		}
	}

	void RefreshTankHome(){
		ActiveTank (C_TankEquip.Instance.TankID);
	}

	/// <summary>
	/// Shows only the tank for ids 1 to 4, snaps it to TankPoint and zeroes its velocity. Other ids
	/// change nothing.
	/// </summary>
	void ActiveTank(int id){
		switch(id){
		case 1:
			ShopTanks.Instance.TankRed.SetActive (true);
			ShopTanks.Instance.TankBlue.SetActive (false);
			ShopTanks.Instance.TankGreen.SetActive (false);
			ShopTanks.Instance.TankPurple.SetActive (false);
			ShopTanks.Instance.TankRed.transform.position = ShopTanks.Instance.TankPoint.transform.position;
			ShopTanks.Instance.TankRed.transform.rotation = ShopTanks.Instance.TankPoint.transform.rotation;
			ShopTanks.Instance.TankRed.GetComponent<Rigidbody>().velocity = Vector3.zero ;
			break;
		case 2:
			ShopTanks.Instance.TankRed.SetActive (false);
			ShopTanks.Instance.TankBlue.SetActive (true);
			ShopTanks.Instance.TankGreen.SetActive (false);
			ShopTanks.Instance.TankPurple.SetActive (false);
			ShopTanks.Instance.TankBlue.transform.position = ShopTanks.Instance.TankPoint.transform.position;
			ShopTanks.Instance.TankBlue.transform.rotation = ShopTanks.Instance.TankPoint.transform.rotation;
			ShopTanks.Instance.TankBlue.GetComponent<Rigidbody>().velocity = Vector3.zero ;
			break;
		case 3:
			ShopTanks.Instance.TankRed.SetActive (false);
			ShopTanks.Instance.TankBlue.SetActive (false);
			ShopTanks.Instance.TankGreen.SetActive (true);
			ShopTanks.Instance.TankPurple.SetActive (false);
			ShopTanks.Instance.TankGreen.transform.position = ShopTanks.Instance.TankPoint.transform.position;
			ShopTanks.Instance.TankGreen.transform.rotation = ShopTanks.Instance.TankPoint.transform.rotation;
			ShopTanks.Instance.TankGreen.GetComponent<Rigidbody>().velocity = Vector3.zero;
			break;
		case 4:
			ShopTanks.Instance.TankRed.SetActive (false);
			ShopTanks.Instance.TankBlue.SetActive (false);
			ShopTanks.Instance.TankGreen.SetActive (false);
			ShopTanks.Instance.TankPurple.SetActive (true);
			ShopTanks.Instance.TankPurple.transform.position = ShopTanks.Instance.TankPoint.transform.position;
			ShopTanks.Instance.TankPurple.transform.rotation = ShopTanks.Instance.TankPoint.transform.rotation;
			ShopTanks.Instance.TankPurple.GetComponent<Rigidbody>().velocity = Vector3.zero ;
			break;
		}
	}

	void SetActiveSticksShop(bool value){
		ShopTanks.Instance.LeftButton.gameObject.SetActive (value);
		ShopTanks.Instance.RightButton.gameObject.SetActive (value);
	}

	void SetActiveShopUI(bool value){
		for (int i = 0; i < ShopUI.Length; i++) {
            ShopUI[i].SetActive(value);
		}
	}

	void RefreshUI(){
		switch (Window) {
		case Windows.Home:
			ImageButtonHome.color = ColorActiveButton;
			ImageButtonGarage.color = ColorDeactiveButton;
			ImageButtonPlay.color = ColorDeactiveButton;
			break;
		case Windows.Garage:
			ImageButtonHome.color = ColorDeactiveButton;
			ImageButtonGarage.color = ColorActiveButton;
			ImageButtonPlay.color = ColorDeactiveButton;
			break;
		case Windows.Play:
			ImageButtonHome.color = ColorDeactiveButton;
			ImageButtonGarage.color = ColorDeactiveButton;
			ImageButtonPlay.color = ColorActiveButton;
			break;
		}
	}

    public void AddMoney()
    {
				C_Money.Instance.Money += 1000;
				MoneyUI.Instance.Refresh();
    }

    /// <summary>
    /// Spends one energy and loads the level only when energy is above zero. With none, the call
    /// does nothing.
    /// </summary>
    public void LoadLevel(int value)
    {
				if(C_Money.Instance.Energy >0){
						C_Money.Instance.Energy -=1;
						C_Money.Instance.SaveEnergy();
						C_Loader.Instance.LoadLevel(value);
				}
    }

}
