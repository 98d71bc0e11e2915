/*
 * Shows and sells two upgrades, max speed and less friction, for the player's coins. Awake fills
 * the labels and button sprites. Each purchase handler checks coins against the next price,
 * deducts that price truncated to int and raises the level. It then saves and refreshes the
 * labels, the game's coin display and the buttons. Show and Hide only toggle this canvas.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpgradesController : MonoBehaviour {

	public Text maxSpeedCurrentVal;
	public Text maxSpeedNextVal;
	public Text maxSpeedUpgradePrice;
	public Text maxSpeedLvl;

	public Text lessFrictionCurrentVal;
	public Text lessFrictionNextVal;
	public Text lessFrictionUpgradePrice;
	public Text lessFrictionLvl;
	
	[Space]
	public Button maxSpeedBtn;
	public Button lessFrictionBtn;

	public Sprite canBuy;
	public Sprite cantBuy;
	public Canvas localCanvas;


	void Awake () {
		reloadValues();
		reloadButtons();
	}

	public void OnCloseClicked(){
		GameController.i.changeGameState (GameState.GAME);
	}
	public void reloadValues(){
		maxSpeedCurrentVal.text=PlayerController.Player.getMaxSpeedCurrent()+ "";
		maxSpeedNextVal.text=PlayerController.Player.getMaxSpeedNext()+ "";
		maxSpeedLvl.text="LEVEL: "+PlayerController.Player.Data.maxSpeedLevel+ "";
		// The price is displayed truncated to int, the same amount a purchase deducts.
		maxSpeedUpgradePrice.text=(int)PlayerController.Player.getMaxSpeedPriceNext()+ "";


		lessFrictionCurrentVal.text=PlayerController.Player.getLessFrictionCurrentValue()+ "";
		lessFrictionNextVal.text=PlayerController.Player.getLessFrictionNextValue()+ "";
		lessFrictionLvl.text="LEVEL: "+PlayerController.Player.Data.frictionLevel+ "";
		lessFrictionUpgradePrice.text=(int)PlayerController.Player.getLessFrictionNextPrice()+ "";
	}

	public void OnUpgradeSpeedClicked(){
		// The check uses the untruncated price: a price of 99.7 needs 100 coins, and 99 are
		// deducted.
		if (PlayerController.Player.Data.coins >= PlayerController.Player.getMaxSpeedPriceNext ()) {
			PlayerController.Player.Data.coins-=(int)PlayerController.Player.getMaxSpeedPriceNext ();
			
			PlayerController.Player.Data.maxSpeedLevel++;
			// Saving follows the level change, so the stored data already includes the purchase.
			PlayerController.Save ();
			reloadValues ();
			GameController.i.reloadCoins ();
			reloadButtons ();
		}
	}
	public void OnUpgradeFrictionClicked(){
		if (PlayerController.Player.Data.coins >= PlayerController.Player.getLessFrictionNextPrice ()) {
			PlayerController.Player.Data.coins-=(int)PlayerController.Player.getLessFrictionNextPrice ();
			PlayerController.Player.Data.frictionLevel++;
			PlayerController.Save ();
			reloadValues ();
			GameController.i.reloadCoins ();
			reloadButtons ();
		}
	}

	/// <summary>
	/// Each button's sprite shows whether current coins cover its next price. It is rerun after
	/// purchases because coins drop.
	/// </summary>
	public void reloadButtons(){
		if (PlayerController.Player.Data.coins >= PlayerController.Player.getLessFrictionNextPrice ()) {
			lessFrictionBtn.GetComponent<Image> ().sprite = canBuy;
		} else {
			lessFrictionBtn.GetComponent<Image> ().sprite = cantBuy;
		}

		if (PlayerController.Player.Data.coins >= PlayerController.Player.getMaxSpeedPriceNext ()) {
			maxSpeedBtn.GetComponent<Image> ().sprite = canBuy;
		} else {
			maxSpeedBtn.GetComponent<Image> ().sprite = cantBuy;
		}	
	}
	/// <summary>
	/// The values and buttons are not reloaded here, only the canvas rendering is switched.
	/// </summary>
	public void Show(){
		localCanvas.enabled = true;
	}
	public void Hide(){
		localCanvas.enabled = false;
	}

}
