/*
 * Runs the garage menu. startGarage sizes the background to the camera, shows credits and the
 * current car, initialises the Supersonic rewarded-video SDK and uses PlayerPrefs flags to decide
 * which one-time prompts to show: rate, end of career or Facebook. SelectCar steps through
 * Account.instance.Cars with wrap-around and caches the shown car in currentCar, which
 * SetUpgrades, BuyCar and the Upgrade methods then read and change. Purchases and upgrades take
 * money from Account.instance.Money, refresh the bars and the credit label, and save the account.
 * The other methods are button handlers that toggle panels, open store pages or pass control to
 * LevelSelect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using com.spoonai.mobileads;

public class Garage : MonoBehaviour {

	/// <summary>
	/// Car shown in the garage, assigned only by SelectCar. startGarage calls SelectCar(0), so it
	/// is set before any buy or upgrade button can use it.
	/// </summary>
	private Account.Car currentCar;
	/// <summary>
	/// When true, MoreGames opens the Amazon app store listing instead of the Google Play developer
	/// page.
	/// </summary>
	public Boolean Amazon;

	public dfLabel Credits;

	public dfSprite GarageUI, LevelSelect;

	public dfLabel VehicleName;
	public dfSprite VehicleLogo;
	public dfSprite LockedItems;	// The container for everything locked
	public dfLabel Price;
	public dfSprite UnlockedItems;
	public dfButton RaceButton;

	/// <summary>
	/// Each bar has child objects named Cost, Amount and Upgrade, which SetUpgrades looks up by
	/// name. SetUpgrades does not set Grip.
	/// </summary>
	public dfProgressBar Power, Torque, Grip, Nitro;

	public dfButton ShopButton;
	public dfSprite ShopWindow;
	public dfSprite GoToShop;
	public dfSprite EarnMoney;
	public dfButton Facebook;
	/// <summary>
	/// Hidden while the shop window is open and shown again when it closes.
	/// </summary>
	public GameObject HouseAd;

	public dfSprite QuitScreen;
	public dfSprite RateScreen;
	public dfSprite EndGameScreen;

	public dfFontBase font;

	// For different screen sizes, get the current size and adjust size of image (background)
	public Transform GarageBackground;
	// The camera assigned to the Garage Scene
	public Camera garageCam;

	public AudioSource upgradeSound, buttonSound, buySound;

	public void startGarage ()
	{
		GarageUI.IsVisible = true;
		LevelSelect.IsVisible = false;
		LockedItems.IsVisible = false;
		UnlockedItems.IsVisible = false;
		EarnMoney.IsVisible = false;
		QuitScreen.IsVisible = false;

		// Adjust background size
		// Get the size of the sprite so we can set it perfectly by accounting for the aspect ratio of the screen
		GarageBackground.localScale = Vector3.one;
		// Subtracting from the sprite size shrinks the divisor below, so the scale comes out
		// slightly larger than an exact fit and the sprite overfills the screen instead of leaving
		// edges.
		float width = GarageBackground.GetComponent<SpriteRenderer>().sprite.bounds.size.x-0.6f;
		float height = GarageBackground.GetComponent<SpriteRenderer>().sprite.bounds.size.y-0.5f;

		// An orthographic camera sees twice its orthographicSize vertically, and the width follows
		// from the screen aspect. For example, size 5 on a 1920x1080 screen gives 10 by about
		// 17.78 world units.
		float worldScreenHeight = garageCam.orthographicSize * 2;
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
		
		// Apply it to the sprite so it always appears perfectly full screen
		GarageBackground.localScale = new Vector3(worldScreenWidth / width, worldScreenHeight / height, 1);

		// SelectCar(0) redisplays the stored CurrentCar without moving and sets currentCar, which
		// every buy and upgrade handler needs.
		SetCredits ();
		SelectCar (0);

		// Initialises the ad SDK and its rewarded video with the publication code and the device
		// identifier before VideoAd or OfferWall can be pressed.
		Supersonic.init ();
		Supersonic.initRewardedVideo (Account.instance.publicationCodes.Supersonic, SystemInfo.deviceUniqueIdentifier);

		// The rate prompt appears once RateCounter is at least 4, unless NoRate is 1. CloseRate
		// drops the counter back to 2, so closing only postpones the prompt, while NeverRate and
		// Rate set NoRate and stop it from being shown again.
		if (PlayerPrefs.GetInt ("RateCounter",0) >= 4 && !Convert.ToBoolean(PlayerPrefs.GetInt("NoRate"))) {
			OpenRate();
		}

		// The end screen shows only after CareerCompleted and Level15Unlocked are both 1, and only
		// until the player leaves it, since both exits set EndGame to 1.
		if (PlayerPrefs.GetInt ("CareerCompleted", 0) == 1 && PlayerPrefs.GetInt ("Level15Unlocked", 0) == 1 && PlayerPrefs.GetInt ("EndGame", 0) == 0) {
			OpenEndGameScreen();
		}

		// The reward button is revealed on each start until FacebookVote stores LikedOnFacebook.
		if (PlayerPrefs.GetInt ("LikedOnFacebook", 0) == 0) {
			Facebook.IsVisible = true;
		}
	}

	/// <summary>
	/// LevelSelect is started first, so its unlock state and screens are ready when its panel
	/// appears. The garage car model is switched off while that panel shows.
	/// </summary>
	public void Race() {
		(FindObjectOfType(typeof(LevelSelect)) as LevelSelect).startLevelSelect();

		GarageUI.IsVisible = false;
		LevelSelect.IsVisible = true;

		//Turns Off Gizmo model
		Account.instance.Cars [Account.instance.CurrentCar].MenuModel.SetActive (false);
	}
	public void ButtonClick () {
		buttonSound.Play ();
	}
	public void BuySound() {
		buySound.Play ();
	}
	public void Authenticate(){
	}

	public void MoreGames () {
		// If opening the store page throws, the catch opens a publisher search through the market:
		// scheme instead.
		try {
			if (Amazon) {
				Application.OpenURL("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Zenmerex%20Games&node=2350149011");
			} else {
				Application.OpenURL("https://play.google.com/store/apps/developer?id=WelbeVel");
			}
		}
		catch {
			Application.OpenURL("market://search?q=pub:WelbeVel");
		}
	}

	/// <summary>
	/// Escape is also the Android back key in Unity. GetKey is true on every frame the key is held,
	/// which only keeps setting the quit screen visible.
	/// </summary>
	void Update () {
		//check for back button press and then quit
		if (Input.GetKey (KeyCode.Escape)) {
			OpenQuitScreen();
		}
	}

	/// <summary>
	/// Grants 1000 credits and stores the flag in one step, so the button stays hidden on later
	/// garage starts.
	/// </summary>
	public void FacebookVote() {
		Application.OpenURL("https://www.facebook.com/WelbeVel");
		PlayerPrefs.SetInt("LikedOnFacebook",1);
		Account.instance.Money += 1000;
		Account.instance.MiniSave();
		SetCredits ();
		Facebook.IsVisible = false;
	}

	public void OpenEndGameScreen() {
		EndGameScreen.IsVisible = true;
	}
	public void CloseEndGameScreen() {
		EndGameScreen.IsVisible = false;
		PlayerPrefs.SetInt ("EndGame", 1);
	}
	public void ShowRelatedGames() {
		Application.OpenURL("https://play.google.com/store/apps/developer?id=WelbeVel");
		EndGameScreen.IsVisible = false;
		PlayerPrefs.SetInt ("EndGame", 1);
	}

	public void OpenQuitScreen() {
		QuitScreen.IsVisible = true;
	}
	/// <summary>
	/// The account is saved before the application exits.
	/// </summary>
	public void QuitGame() {
		Account.instance.Save ();
		Application.Quit();
	}
	public void CloseQuitScreen() {
		QuitScreen.IsVisible = false;
	}

	/// <summary>
	/// ConvertMoney formats the raw amount. Call this after any change to Money so the label
	/// matches the balance.
	/// </summary>
	public void SetCredits () {
		Credits.Text = Account.instance.ConvertMoney (Account.instance.Money);
	}

	public void OpenEarnMoney() {
		EarnMoney.IsVisible = true;
	}
	/// <summary>
	/// Credits are refreshed on close so any money added while the panel was open is shown.
	/// </summary>
	public void CloseEarnMoney() {
		EarnMoney.IsVisible = false;
		SetCredits();
	}
	public void VideoAd() {
		Supersonic.showRewardedVideo();
	}
	public void OfferWall() {
		// The only override passed to the offer wall asks for client-side callbacks, given as the
		// string "true" rather than a bool.
		Dictionary<string, object>  overrideParameters = new Dictionary<string, object>();
		
		overrideParameters.Add("useClientSideCallbacks", "true");
		
		Supersonic.showOfferWall (Account.instance.publicationCodes.Supersonic, SystemInfo.deviceUniqueIdentifier, overrideParameters);
	}

	//////////////////////////////////////////////////////////////////
	/////////// Scene specific methods/////////////////////////////



	public void OpenGoToShop () {
		GoToShop.IsVisible = true;
	}
	public void CloseGoToShop () {
		GoToShop.IsVisible = false;
	}

	public void OpenShop () {
		// Opening the shop also closes the go-to-shop prompt that leads here.
		GoToShop.IsVisible = false;
		ShopWindow.IsVisible = true;
		HouseAd.SetActive (false);
	}
	public void CloseShop () {
		ShopWindow.IsVisible = false;
		HouseAd.SetActive (true);
	}

	public void OpenRate () {
		RateScreen.IsVisible = true;
	}
	public void CloseRate () {
		RateScreen.IsVisible = false;
		// The counter is reset to 2 rather than 0, so the prompt returns once it is 4 again.
		PlayerPrefs.SetInt("RateCounter",2);
	}
	public void NeverRate () {
		RateScreen.IsVisible = false;
		PlayerPrefs.SetInt ("NoRate",1);
	}
	public void Rate () {
		// The store page is built from the package name in Account.instance.publicationCodes.
		Application.OpenURL("https://play.google.com/store/apps/details?id="+Account.instance.publicationCodes.PackageName);
		RateScreen.IsVisible = false;
		PlayerPrefs.SetInt ("NoRate",1);
	}

	public void BuyCar () {
		// A car is bought only when the balance covers the price. For example, 5000 money and a
		// 5000 price leaves 0 and succeeds.
		if (Account.instance.Money - currentCar.Price >= 0) {
			Account.instance.Money -= currentCar.Price;
			currentCar.Unlocked = true;
			// SelectCar(0) redraws the same car, now unlocked, which hides the price panel and
			// shows the race button.
			SelectCar (0);
			SetCredits ();
			Account.instance.Save ();
			// Store event for the purchase, sent with a zero value.
			Analytics.gua.sendEventHit ("Store", "BuyCar", null, 0);
		}
		
	}

	//Below two functions are called from the UI panel via box
	//collider on garage icons.
	public void SelectLeft() {
		SelectCar (-1);
	}

	public void SelectRight() {	
		SelectCar (1);
	}

	//This takes which direction is being scrolled through
	//either left or right. If the car number is less than zero,
	//car number is reset to the max number of cars. If the car
	//number is set to one higher than max, car number is set to 
	//zero. The car being view in the garage scene is replaced at
	//the coordinates set and all the stat bars are set accordingly.
	public void SelectCar (int change) {

		// The outgoing model is hidden before the index moves, so only one menu model is active.
		Account.instance.Cars[Account.instance.CurrentCar].MenuModel.SetActive(false);

		Account.instance.CurrentCar += change;

		// The index wraps both ways: with 5 cars, -1 becomes 4 and 5 becomes 0. change must be -1,
		// 0 or 1, because larger steps are not wrapped.
		if (Account.instance.CurrentCar < 0) {
			Account.instance.CurrentCar = Account.instance.Cars.Count - 1;
		}
		if (Account.instance.CurrentCar == Account.instance.Cars.Count) {
			Account.instance.CurrentCar = 0;
		}

		currentCar = Account.instance.Cars [Account.instance.CurrentCar];
		currentCar.MenuModel.SetActive(true);

		VehicleName.Text = currentCar.Name;

		VehicleLogo.SpriteName = currentCar.Logo;

		// UnlockedItems always shows the stats. A locked car also shows its price and hides the
		// race button.
		UnlockedItems.IsVisible = true;
		SetUpgrades ();

		if (!currentCar.Unlocked) {
			Price.Text = Account.instance.ConvertMoney(currentCar.Price);
			LockedItems.IsVisible = true;
			RaceButton.IsVisible = false;
		} else {
			LockedItems.IsVisible = false;
			RaceButton.IsVisible = true;
		}
	}

	//This function sets the progress bars to be used accordingly
	//or they are assigned also hid if current car is locked
	public void SetUpgrades () {

		// Each bar shows the current stat (start value plus upgrades times the gain per upgrade),
		// multiplied by a fixed factor into the bar's range. Nitro is also offset before it is
		// scaled.
		Power.Value = 0.003030303f * (currentCar.StartPower + (float)currentCar.PowerUpgrade * Account.instance.PowerPerUpgrade);
		Torque.Value = 0.0015151515f * (currentCar.StartTorque + (float)currentCar.TorqueUpgrade * Account.instance.TorquePerUpgrade);

		Nitro.Value = 0.00027277687f * (currentCar.Nitro + currentCar.NitroUpgrade * Account.instance.NitroPerUpgrade - 4000);

		// FindChild returns null when the bar has no child of this name, and GetComponent on that
		// null then throws.
		dfLabel UpgradeCost = Power.gameObject.transform.FindChild ("Cost").GetComponent<dfLabel>();
		dfLabel UpgradeAmount = Power.gameObject.transform.FindChild ("Amount").GetComponent<dfLabel>();

		// Five upgrades per stat is the cap, and the button is disabled at 5. The Upgrade methods
		// do not check the count themselves, so the disabled button is what stops a sixth.
		if (currentCar.PowerUpgrade < 5) {
			// The cost is the stat level after the next upgrade times the price per point. For
			// example, start 100, gain 10, 2 upgrades done and price 5 give (100+3*10)*5 = 650.
			UpgradeCost.Text = "$ " + ((currentCar.StartPower + (currentCar.PowerUpgrade + 1f) * Account.instance.PowerPerUpgrade) * Account.instance.PricePerPower).ToString();
			Power.gameObject.transform.FindChild ("Upgrade").GetComponent<dfButton>().Enable();
		} else {
			UpgradeCost.Text = "Max";
			Power.gameObject.transform.FindChild ("Upgrade").GetComponent<dfButton>().Disable();
		}
		// Amount shows the current value, not the value after the next upgrade.
		UpgradeAmount.Text = (currentCar.StartPower + (float)currentCar.PowerUpgrade * Account.instance.PowerPerUpgrade).ToString();

		UpgradeCost = Torque.gameObject.transform.FindChild ("Cost").GetComponent<dfLabel>();
		UpgradeAmount = Torque.gameObject.transform.FindChild ("Amount").GetComponent<dfLabel>();
		
		if (currentCar.TorqueUpgrade < 5) {
			UpgradeCost.Text = "$ " + ((currentCar.StartTorque + (currentCar.TorqueUpgrade + 1f) * Account.instance.TorquePerUpgrade) * Account.instance.PricePerTorque).ToString();
			Torque.gameObject.transform.FindChild ("Upgrade").GetComponent<dfButton>().Enable();
		} else {
			UpgradeCost.Text = "Max";
			Torque.gameObject.transform.FindChild ("Upgrade").GetComponent<dfButton>().Disable();
		}
		UpgradeAmount.Text = (currentCar.StartTorque + (float)currentCar.TorqueUpgrade * Account.instance.TorquePerUpgrade).ToString();

		UpgradeCost = Nitro.gameObject.transform.FindChild ("Cost").GetComponent<dfLabel>();
		UpgradeAmount = Nitro.gameObject.transform.FindChild ("Amount").GetComponent<dfLabel>();
		
		if (currentCar.NitroUpgrade < 5) {
			// Only the nitro cost is rounded to a whole number before it is shown.
			UpgradeCost.Text = "$ " + Mathf.RoundToInt((currentCar.Nitro + (currentCar.NitroUpgrade + 1f) * Account.instance.NitroPerUpgrade) * Account.instance.PricePerNitro).ToString();
			Nitro.gameObject.transform.FindChild ("Upgrade").GetComponent<dfButton>().Enable();
		} else {
			UpgradeCost.Text = "Max";
			Nitro.gameObject.transform.FindChild ("Upgrade").GetComponent<dfButton>().Disable();
		}
		UpgradeAmount.Text = (currentCar.Nitro + currentCar.NitroUpgrade * Account.instance.NitroPerUpgrade).ToString();
		
	}

	//Below three functions are used to upgrade the speed/torque/nitro 
	//of the car specified based on player input.
	public void UpgradePower () {
		// Charges the same next-level value that SetUpgrades shows, but cast to int before the
		// price multiplier. With too little money nothing is bought, yet the sound, refresh and
		// save below still run.
		if (Account.instance.Money - ((int)(currentCar.StartPower + (currentCar.PowerUpgrade + 1f) * Account.instance.PowerPerUpgrade) * Account.instance.PricePerPower) >= 0) {
		Account.instance.Money -= ((int)(currentCar.StartPower + (currentCar.PowerUpgrade + 1f) * Account.instance.PowerPerUpgrade) * Account.instance.PricePerPower);
		currentCar.PowerUpgrade += 1;
		}

		upgradeSound.Play ();
		SetUpgrades ();
		SetCredits ();
		Account.instance.Save ();
	}

	public void UpgradeTorque () {
		if (Account.instance.Money - ((int)(currentCar.StartTorque + (currentCar.TorqueUpgrade + 1f) * Account.instance.TorquePerUpgrade) * Account.instance.PricePerTorque) >= 0) {
		Account.instance.Money -= ((int)(currentCar.StartTorque + (currentCar.TorqueUpgrade + 1f) * Account.instance.TorquePerUpgrade) * Account.instance.PricePerTorque);
		currentCar.TorqueUpgrade += 1;
		}

		upgradeSound.Play ();
		SetUpgrades ();
		SetCredits ();
		Account.instance.Save ();
	}

	public void UpgradeNitro () {
		if (Account.instance.Money - Mathf.RoundToInt((int)(currentCar.Nitro + (currentCar.NitroUpgrade + 1f) * Account.instance.NitroPerUpgrade) * Account.instance.PricePerNitro) >= 0) {
		Account.instance.Money -= Mathf.RoundToInt((int)(currentCar.Nitro + (currentCar.NitroUpgrade + 1f) * Account.instance.NitroPerUpgrade) * Account.instance.PricePerNitro);
		currentCar.NitroUpgrade += 1;
		}

		upgradeSound.Play ();
		SetUpgrades ();
		SetCredits ();
		Account.instance.Save ();
	}

}
