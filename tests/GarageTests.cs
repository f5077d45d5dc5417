/*
 * Drives the Garage scene, and the menu's Play button, through Game.Run, which is given a click, a
 * key press or a Garage method by name. The tests then check which screens are shown, the label
 * texts, the money and the PlayerPrefs written, and the calls recorded in Engine.log. Each test
 * starts from the saved key and value pairs it passes, so counters and flags such as RateCounter,
 * NoRate, EndGame and LikedOnFacebook decide which screens open at start.
 */
using UnityEngine;
using Xunit;

public class GarageTests : SceneTest
{
	/// <summary>
	/// Starts the Garage scene from these saved pairs and returns the first Garage script
	/// Object.FindObjectOfType finds on an active object.
	/// </summary>
	static Garage Garage (params object[] prefs)
	{
		Start ("Garage", prefs);
		return Find<Garage> ();
	}

	/// <summary>
	/// Reads the text of a named child label of an upgrade bar, such as Cost or Amount; FindChild
	/// searches only direct children, so a missing name ends in a NullReferenceException.
	/// </summary>
	static string Label (dfProgressBar bar, string child)
	{
		return bar.transform.FindChild (child).GetComponent<dfLabel> ().Text;
	}

	[Fact]
	public void PlayShowsLoadingAndLoadsTheGarage ()
	{
		Game.New ("Menu", null);
		LoadGarage menu = Find<LoadGarage> ();
		Game.Run ("click Play");
		// Play swaps its own button for the loading screen, and the Garage scene is loaded by the
		// time Game.Run returns.
		Assert.False (menu.Play.IsVisible);
		Assert.True (menu.Loading.IsVisible);
		Assert.True (Asked ("AudioSource.Play ButtonSound"));
		Assert.NotNull (Find<Garage> ());
	}

	[Fact]
	public void GarageStartShowsTheGarageFillsTheScreenAndSetsUpTheAds ()
	{
		Garage g = Garage ("Money", 50);
		Assert.True (g.GarageUI.IsVisible && g.UnlockedItems.IsVisible && g.RaceButton.IsVisible && g.Facebook.IsVisible);
		Assert.False (g.LevelSelect.IsVisible || g.LockedItems.IsVisible || g.EarnMoney.IsVisible || g.QuitScreen.IsVisible || g.RateScreen.IsVisible || g.EndGameScreen.IsVisible);
		// 10 by 17.78 world units seen, over the sprite's 20 by 10 less its margins
		Assert.Equal (new[] { 0.8889f, 1 }, new[] { g.GarageBackground.localScale.x, g.GarageBackground.localScale.y }, new Near ());
		Assert.Equal ("$50", g.Credits.Text);
		Assert.Equal ("Rookie", g.VehicleName.Text);
		Assert.True (Account.instance.Cars[0].MenuModel.activeSelf);
		Assert.True (Asked ("Supersonic.init") && Asked ("Supersonic.initRewardedVideo ad-app-key stand-in-device-id"));
	}

	[Theory]
	[InlineData (3, 0, true)]
	[InlineData (2, 0, false)]
	[InlineData (3, 1, false)]
	public void RatePromptOpensFromTheFourthStartUnlessNoRate (int counter, int noRate, bool shown)
	{
		// A stored count of 3 becomes 4 with this start and shows the prompt, 2 becomes only 3,
		// and NoRate 1 keeps the prompt shut at any count.
		Assert.Equal (shown, Garage ("RateCounter", counter, "NoRate", noRate).RateScreen.IsVisible);
	}

	[Theory]
	[InlineData (1, 1, 0, true)]
	[InlineData (1, 0, 0, false)]
	[InlineData (1, 1, 1, false)]
	public void EndGameScreenOpensOnceCareerAndLevel15AreDone (int career, int level15, int endGame, bool shown)
	{
		// Only the row with both the career and Level15 flags set and no EndGame flag opens the
		// screen.
		Assert.Equal (shown, Garage ("CareerCompleted", career, "Level15Unlocked", level15, "EndGame", endGame).EndGameScreen.IsVisible);
	}

	[Fact]
	public void FacebookButtonIsHiddenOnceLiked ()
	{
		Assert.False (Garage ("LikedOnFacebook", 1).Facebook.IsVisible);
	}

	[Fact]
	public void CarouselWrapsAtBothEndsAndShowsALockedCarsPrice ()
	{
		Garage g = Garage ();
		// SelectLeft from the first car wraps to the last, Titan, and only its menu model stays
		// active.
		Game.Run ("Garage.SelectLeft");
		Assert.Equal (2, Account.instance.CurrentCar);
		Assert.Equal (new[] { false, false, true }, Account.instance.Cars.ConvertAll (c => c.MenuModel.activeSelf));
		Assert.Equal (new[] { "Titan", "titan_logo", "$1.000.000", "$ 750", "140" }, new[] { g.VehicleName.Text, g.VehicleLogo.SpriteName, g.Price.Text, Label (g.Power, "Cost"), Label (g.Power, "Amount") });
		// A locked car replaces the race button with the locked panel that shows its price.
		Assert.True (g.LockedItems.IsVisible);
		Assert.False (g.RaceButton.IsVisible);
		Game.Run ("Garage.SelectRight");
		Assert.Equal (0, Account.instance.CurrentCar);
		Assert.True (g.RaceButton.IsVisible);
		Assert.False (g.LockedItems.IsVisible);
	}

	[Fact]
	public void BuyCarPaysUnlocksShowsAndSaves ()
	{
		Garage g = Garage ("Money", 1000);
		Game.Run ("Garage.SelectRight");
		Game.Run ("Garage.BuyCar");
		Assert.True (Account.instance.Cars[1].Unlocked);
		Assert.True (g.RaceButton.IsVisible);
		// 1000 less the 800 paid for the second car leaves 200, and the purchase is saved at once.
		Assert.Equal ("$200", g.Credits.Text);
		Assert.Equal (new[] { 200, 1, 1 }, new[] { PlayerPrefs.GetInt ("Money"), PlayerPrefs.GetInt ("BrawlerUnlocked"), PlayerPrefs.GetInt ("CurrentCar") });
		Assert.True (Asked ("Analytics.sendEventHit Store BuyCar  0"));
	}

	[Fact]
	public void BuyCarWithoutTheMoneyChangesNothing ()
	{
		Garage g = Garage ("Money", 1000);
		Game.Run ("Garage.SelectLeft");
		// SelectLeft picks Titan, priced at 1.000.000, well above the 1000 held, so nothing is
		// paid or saved.
		Game.Run ("Garage.BuyCar");
		Assert.Equal (1000, Account.instance.Money);
		Assert.False (Account.instance.Cars[2].Unlocked);
		Assert.Equal (-1, PlayerPrefs.GetInt ("TitanUnlocked", -1));
	}

	[Fact]
	public void UpgradesArePaidAndRefreshed ()
	{
		Garage g = Garage ("Money", 2000);
		Game.Run ("Garage.UpgradePower");
		Game.Run ("Garage.UpgradeTorque");
		Game.Run ("Garage.UpgradeNitro");
		// 110 x 5 + 220 x 2 + 4100 x 0.2
		Assert.Equal (190, Account.instance.Money);
		// Each label now shows the amount bought and the next level's cost, and the credits show
		// the 190 left.
		Assert.Equal (new[] { "110", "$ 600", "220", "$ 480", "4100", "$ 840", "$190" },
			new[] { Label (g.Power, "Amount"), Label (g.Power, "Cost"), Label (g.Torque, "Amount"), Label (g.Torque, "Cost"), Label (g.Nitro, "Amount"), Label (g.Nitro, "Cost"), g.Credits.Text });
		// The power bar is filled 110 of 330, about 0.333, compared to three decimals.
		Assert.Equal (110 / 330f, g.Power.Value, 3);
		Assert.Equal (1, PlayerPrefs.GetInt ("RookieNitroUpgrade"));
		Assert.True (Asked ("AudioSource.Play UpgradeSound"));
	}

	[Fact]
	public void UpgradeNotAffordableChangesNothing ()
	{
		// 549 is one short of the 550 (110 x 5) that the first power upgrade costs.
		Garage g = Garage ("Money", 549);
		Game.Run ("Garage.UpgradePower");
		Assert.Equal (549, Account.instance.Money);
		Assert.Equal (0, Account.instance.Cars[0].PowerUpgrade);
	}

	[Fact]
	public void TheFifthUpgradeReadsMaxAndDisablesTheButton ()
	{
		// With four torque upgrades stored, the next one is the last the button allows.
		Garage g = Garage ("Money", 100000, "RookieTorqueUpgrade", 4);
		Assert.True (g.Torque.transform.FindChild ("Upgrade").GetComponent<dfButton> ().IsEnabled);
		Game.Run ("Garage.UpgradeTorque");
		Assert.Equal (new[] { "Max", "300" }, new[] { Label (g.Torque, "Cost"), Label (g.Torque, "Amount") });
		Assert.False (g.Torque.transform.FindChild ("Upgrade").GetComponent<dfButton> ().IsEnabled);
	}

	[Fact]
	public void RatePromptButtons ()
	{
		Garage g = Garage ("RateCounter", 5);
		Game.Run ("Garage.CloseRate");
		Assert.False (g.RateScreen.IsVisible);
		// Closing stores 2 in RateCounter, although this start began from 5.
		Assert.Equal (2, PlayerPrefs.GetInt ("RateCounter"));
		Game.Run ("Garage.OpenRate");
		Game.Run ("Garage.NeverRate");
		Assert.False (g.RateScreen.IsVisible);
		Assert.Equal (1, PlayerPrefs.GetInt ("NoRate"));
		// NoRate is cleared so that the Rate button's own write of 1, checked below, can be seen.
		PlayerPrefs.SetInt ("NoRate", 0);
		Game.Run ("Garage.OpenRate");
		Assert.True (g.RateScreen.IsVisible);
		Game.Run ("Garage.Rate");
		Assert.True (Asked ("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.stadium"));
		Assert.Equal (1, PlayerPrefs.GetInt ("NoRate"));
	}

	[Fact]
	public void EscapeOpensTheQuitScreenAndQuittingSaves ()
	{
		Garage g = Garage ();
		Game.Run ("key Escape");
		Assert.True (g.QuitScreen.IsVisible);
		Game.Run ("Garage.CloseQuitScreen");
		Assert.False (g.QuitScreen.IsVisible);
		Account.instance.Money = 42;
		Game.Run ("Garage.QuitGame");
		// QuitGame saves the money that was set straight on the account before it quits.
		Assert.Equal (42, PlayerPrefs.GetInt ("Money"));
		Assert.True (Asked ("Application.Quit"));
	}

	[Fact]
	public void FacebookLikePays1000Once ()
	{
		Garage g = Garage ();
		Game.Run ("Garage.FacebookVote");
		Assert.StartsWith ("Application.OpenURL https://www.facebook.com/", Engine.log[Engine.log.Count - 1]);
		// A fresh profile holds no money, so the like pays exactly the 1000 shown.
		Assert.Equal (new[] { 1, 1000 }, new[] { PlayerPrefs.GetInt ("LikedOnFacebook"), PlayerPrefs.GetInt ("Money") });
		Assert.Equal ("$1.000", g.Credits.Text);
		Assert.False (g.Facebook.IsVisible);
	}

	[Fact]
	public void EndGameScreenClosesForGood ()
	{
		Garage g = Garage ();
		Game.Run ("Garage.OpenEndGameScreen");
		Game.Run ("Garage.CloseEndGameScreen");
		Assert.False (g.EndGameScreen.IsVisible);
		// Closing stores EndGame 1, the flag that keeps the screen shut at later starts.
		Assert.Equal (1, PlayerPrefs.GetInt ("EndGame"));
		PlayerPrefs.SetInt ("EndGame", 0);
		Game.Run ("Garage.OpenEndGameScreen");
		Assert.True (g.EndGameScreen.IsVisible);
		Game.Run ("Garage.ShowRelatedGames");
		Assert.False (g.EndGameScreen.IsVisible);
		Assert.Equal (1, PlayerPrefs.GetInt ("EndGame"));
		Assert.StartsWith ("Application.OpenURL https://play.google.com/store/apps/developer?id=", Engine.log[Engine.log.Count - 1]);
	}

	[Fact]
	public void EarnMoneyAdsPayNothing ()
	{
		Garage g = Garage ("Money", 300);
		Game.Run ("Garage.OpenEarnMoney");
		Assert.True (g.EarnMoney.IsVisible);
		Game.Run ("Garage.VideoAd");
		Game.Run ("Garage.OfferWall");
		Assert.True (Asked ("Supersonic.showRewardedVideo") && Asked ("Supersonic.showOfferWall ad-app-key stand-in-device-id useClientSideCallbacks=true"));
		Assert.Equal (300, Account.instance.Money);
		// Money set straight on the account reaches the credits label when the panel closes.
		Account.instance.Money = 400;
		Game.Run ("Garage.CloseEarnMoney");
		Assert.False (g.EarnMoney.IsVisible);
		Assert.Equal ("$400", g.Credits.Text);
	}

	[Fact]
	public void ShopWindowTurnsTheHouseAdOff ()
	{
		Garage g = Garage ();
		Game.Run ("Garage.OpenGoToShop");
		Assert.True (g.GoToShop.IsVisible);
		Game.Run ("Garage.CloseGoToShop");
		Assert.False (g.GoToShop.IsVisible);
		Game.Run ("Garage.OpenGoToShop");
		Game.Run ("Garage.OpenShop");
		// Opening the shop from the prompt closes the prompt and hides the house ad until the shop
		// is closed.
		Assert.False (g.GoToShop.IsVisible || g.HouseAd.activeSelf);
		Assert.True (g.ShopWindow.IsVisible);
		Game.Run ("Garage.CloseShop");
		Assert.False (g.ShopWindow.IsVisible);
		Assert.True (g.HouseAd.activeSelf);
	}

	[Fact]
	public void MoreGamesOpensTheStoreTheAmazonFlagPicks ()
	{
		Garage g = Garage ();
		Game.Run ("Garage.MoreGames");
		Assert.StartsWith ("Application.OpenURL https://play.google.com/store/apps/developer?id=", Engine.log[Engine.log.Count - 1]);
		// The Amazon flag is set on the script itself and switches the store that MoreGames opens.
		g.Amazon = true;
		Game.Run ("Garage.MoreGames");
		Assert.StartsWith ("Application.OpenURL http://www.amazon.com/", Engine.log[Engine.log.Count - 1]);
	}

	[Fact]
	public void ButtonAndBuySounds ()
	{
		Garage ();
		Game.Run ("Garage.ButtonClick");
		Game.Run ("Garage.BuySound");
		Assert.True (Asked ("AudioSource.Play ButtonSound") && Asked ("AudioSource.Play BuySound"));
	}
}
