/*
 * Runs the garage carousel for tank ids 1 to 4. TankSelect is the shared selection: Menu sets it
 * on entry and Left and Right step it. UpdateSticks refreshes the model, buy button, price and
 * stat bars from it. Each refresh coroutine waits for the end of the frame before reading
 * TankSelect and the data singletons. BuyTank either equips an owned tank or buys one, saving the
 * result in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopTanks : MonoBehaviour {
	//Instance
	public static ShopTanks Instance = null;
	//Objectos
	public int TankSelect;
	public GameObject TankRed;
	public GameObject TankBlue;
	public GameObject TankGreen;
	public GameObject TankPurple;
	public GameObject TankPoint;
	public Image BarMaxSpeed;
	public Image BarBoost;
	public Image BarControllability;
	public Image BarClutch;
	public Button LeftButton;
	public Button RightButton;
	public Button Buy;
	public Text BuyText;
	public Text CostText;
	public Text NameTankText;

	void Awake () {
		Instance = this;
	}

	public void UpdateSticks(){
		StartCoroutine (RefreshButtonBuy ());
		StartCoroutine (RefreshCostText ());
		StartCoroutine (RefreshStats ());
		StartCoroutine (RefreshTank ());
		// Disabling the arrows at the ends keeps TankSelect within 1 to 4 while it is changed only
		// through Left and Right.
		if (TankSelect <= 1) {
			LeftButton.interactable = false;
		} else {
			LeftButton.interactable = true;
		}
		if (TankSelect >= 4) {
			RightButton.interactable = false;
		} else {
			RightButton.interactable = true;
		}
	}

	public void Left(){
		TankSelect--;
		UpdateSticks ();
	}

	public void Right(){
		TankSelect++;
		UpdateSticks ();
	}

	public void BuyTank(){
		// An owned tank is equipped and saved. An unowned one is bought: its cost is deducted and
		// ownership and money are saved, but it is not equipped.
		if (C_Armory.Instance.TankIsExist (TankSelect)) {
			//Equip
			PlayerPrefs.SetInt ("TankEquip", TankSelect);
			C_TankEquip.Instance.TankID = TankSelect;
		} else {
			//Buy
			C_Armory.Instance.Tanks.Add (TankSelect);
			C_Money.Instance.Money -= C_DataTanks.Instance.Tanks [TankSelect].cost;
			PlayerPrefs.SetInt ("Tank" + TankSelect, 1);
			PlayerPrefs.SetInt ("Money", C_Money.Instance.Money);
		}
		// The refresh turns a just-bought tank's Buy into Equip, and disables the button for the
		// equipped tank.
		StartCoroutine (RefreshButtonBuy ());
		MoneyUI.Instance.Refresh ();
	}

    private Tank GetTank(int id)
    {
				// Tanks is indexed directly by tank id, so it needs entries at 1 to 4.
				return C_DataTanks.Instance.Tanks [id];
    }

	public IEnumerator RefreshCostText(){
		yield return new WaitForEndOfFrame ();
		CostText.text = "Cost: " + C_DataTanks.Instance.Tanks [TankSelect].cost;
	}

	public IEnumerator RefreshButtonBuy(){
		yield return new WaitForEndOfFrame ();
		// Owned: Equip is disabled when this tank is already equipped. Not owned: Buy is enabled
		// only if the money covers the cost.
		if (C_Armory.Instance.TankIsExist (TankSelect)) {
			BuyText.text = "Equip";
			if (C_TankEquip.Instance.TankID == TankSelect) {
									Buy.interactable = false;
			} else {
				Buy.interactable = true;
			}
		} else {
			BuyText.text = "Buy";
			if(C_Money.Instance.Money >= C_DataTanks.Instance.Tanks [TankSelect].cost){
				Buy.interactable = true;
			}
			else{
				Buy.interactable = false;
			}
		}
	}

	public IEnumerator RefreshTank(){
		yield return new WaitForEndOfFrame ();
		// Ids outside 1 to 4 leave all models as they were.
		switch (TankSelect) {
		case 1:
			TankRed.SetActive (true);
			TankBlue.SetActive (false);
			TankGreen.SetActive (false);
			TankPurple.SetActive (false);
			TankRed.transform.position = TankPoint.transform.position;
			TankRed.transform.rotation = TankPoint.transform.rotation;
			TankRed.GetComponent<Rigidbody>().velocity = new Vector3(0f,0f,0f);
			break;
		case 2:
			TankRed.SetActive (false);
			TankBlue.SetActive (true);
			TankGreen.SetActive (false);
			TankPurple.SetActive (false);
			TankBlue.transform.position = TankPoint.transform.position;
			TankBlue.transform.rotation = TankPoint.transform.rotation;
			TankBlue.GetComponent<Rigidbody>().velocity = new Vector3(0f,0f,0f);
			break;
		case 3:
			TankRed.SetActive (false);
			TankBlue.SetActive (false);
			TankGreen.SetActive (true);
			TankPurple.SetActive (false);
			TankGreen.transform.position = TankPoint.transform.position;
			TankGreen.transform.rotation = TankPoint.transform.rotation;
			TankGreen.GetComponent<Rigidbody>().velocity = new Vector3(0f,0f,0f);
			break;
		case 4:
			TankRed.SetActive (false);
			TankBlue.SetActive (false);
			TankGreen.SetActive (false);
			TankPurple.SetActive (true);
			TankPurple.transform.position = TankPoint.transform.position;
			TankPurple.transform.rotation = TankPoint.transform.rotation;
			TankPurple.GetComponent<Rigidbody>().velocity = new Vector3(0f,0f,0f);
			break;
		}
	}

	public IEnumerator RefreshStats(){
		yield return new WaitForEndOfFrame ();
		MaxSpeedBar ();
		BoostBar ();
		ControllablilityBar ();
		ClutchBar ();
	}

	void MaxSpeedBar(){
		// xMove = (stat - 1) × width. A stat of 0.75 on a 200-wide bar moves it 50 left, a stat of
		// 1 leaves it at 0, and 0 moves it a full width. The other bars use the same formula.
		float xMove = GetTank (TankSelect).maxSpeed * BarMaxSpeed.rectTransform.rect.width - BarMaxSpeed.rectTransform.rect.width;
		BarMaxSpeed.rectTransform.localPosition = new Vector2 (xMove, 0f);
	}

	void BoostBar(){
		float xMove = GetTank (TankSelect).boost * BarBoost.rectTransform.rect.width - BarBoost.rectTransform.rect.width;
		BarBoost.rectTransform.localPosition = new Vector2 (xMove, 0f);
	}

	void ControllablilityBar(){
		float xMove = GetTank (TankSelect).controllability * BarControllability.rectTransform.rect.width - BarControllability.rectTransform.rect.width;
		BarControllability.rectTransform.localPosition = new Vector2 (xMove, 0f);
	}

	void ClutchBar(){
		float xMove = GetTank (TankSelect).clutch * BarClutch.rectTransform.rect.width - BarClutch.rectTransform.rect.width;
		BarClutch.rectTransform.localPosition = new Vector2 (xMove, 0f);
	}
}
