/*
 * Checks the Account profile: that starting the Garage scene reads the saved PlayerPrefs into it,
 * that Save and MiniSave write the keys the next start reads, and that its money, score and wheel
 * friction helpers give fixed results. Each test calls SceneTest.Start, which writes the given key
 * and value pairs and then loads the scene, so Account.instance is the one that load built from
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AccountTests : SceneTest
{
	[Fact]
	public void StartLoadsTheSavedProfileAndStartsTheGarage ()
	{
		Start ("Garage", "Money", 700, "CompletedObjectives", 4, "CurrentCar", 1, "Ads", 1, "selectedLevel", "Level3", "BrawlerUnlocked", 1, "RookiePowerUpgrade", 3,
			"CurrentSessionLevel2", 9, "CurrentSessionCurrentLevel", 2, "CurrentSessionPlacement", 1, "Difficulty", 2, "GameState", 2, "RateCounter", 1);
		Account a = Account.instance;
		Assert.Same (Find<Account> (), a);
		// The stored 1 for Ads reads back as true, and RookiePowerUpgrade lands on the first car's
		// power upgrade.
		Assert.Equal (new object[] { 700, 4, 1, true, "Level3", 3 }, new object[] { a.Money, a.CompletedObjectives, a.CurrentCar, a.Ads, a.selectedLevel, a.Cars[0].PowerUpgrade });
		Assert.Equal (new[] { true, true, false }, a.Cars.ConvertAll (c => c.Unlocked));
		// CurrentSessionLevel2 set to 9 replaces only the third entry of the default 0, 1, 2, 3.
		Assert.Equal (new List<int> { 0, 1, 9, 3 }, a.currentSession.Levels);
		Assert.Equal (new object[] { 2, 1, 2, Account.GameState.Career }, new object[] { a.currentSession.currentLevel, a.currentSession.currentPlacement, a.Difficulty, a.gameState });
		// The stored count of 1 reads 2 after the start, so each Garage start adds one.
		Assert.Equal (2, PlayerPrefs.GetInt ("RateCounter"));
		Assert.Equal ("$700", Find<Garage> ().Credits.Text);
	}

	[Fact]
	public void NewProfileOwnsOnlyTheFirstCar ()
	{
		Start ("Garage");
		Assert.Equal (new[] { true, false, false }, Account.instance.Cars.ConvertAll (c => c.Unlocked));
		Assert.Equal (new List<int> { 0, 1, 2, 3 }, Account.instance.currentSession.Levels);
		Assert.Equal (1, PlayerPrefs.GetInt ("RateCounter"));
	}

	[Fact]
	public void SaveWritesWhatTheNextStartLoads ()
	{
		Start ("Garage");
		Account a = Account.instance;
		a.Money = 5000;
		a.CurrentCar = 2;
		a.Ads = true;
		a.Cars[2].Unlocked = true;
		a.Cars[1].TorqueUpgrade = 4;
		a.Cars[1].GripUpgrade = 1.5f;
		a.Save ();
		// Loading the scene again rebuilds the account from PlayerPrefs, so the fields read below
		// show what Save wrote.
		Scenes.Load ("Garage");
		a = Account.instance;
		Assert.Equal (new object[] { 5000, 2, true, true, 4, 1.5f }, new object[] { a.Money, a.CurrentCar, a.Ads, a.Cars[2].Unlocked, a.Cars[1].TorqueUpgrade, a.Cars[1].GripUpgrade });
	}

	[Fact]
	public void MiniSaveWritesMoneyObjectivesAndAdsOnly ()
	{
		Start ("Garage");
		Account a = Account.instance;
		a.Money = 900;
		a.CompletedObjectives = 2;
		a.Ads = true;
		a.CurrentCar = 1;
		a.Cars[0].PowerUpgrade = 2;
		a.MiniSave ();
		// The -1 defaults show that CurrentCar and RookiePowerUpgrade were not written.
		Assert.Equal (new[] { 900, 2, 1, -1, -1 }, new[] { PlayerPrefs.GetInt ("Money"), PlayerPrefs.GetInt ("CompletedObjectives"), PlayerPrefs.GetInt ("Ads"),
			PlayerPrefs.GetInt ("CurrentCar", -1), PlayerPrefs.GetInt ("RookiePowerUpgrade", -1) });
	}

	[Fact]
	public void MoneyAndScoreText ()
	{
		Start ("Garage");
		// The dots come from the en-US culture that the SceneTest constructor sets for every test.
		Assert.Equal ("$12.345", Account.instance.ConvertMoney (12345));
		Assert.Equal ("12.345", Account.instance.ConvertScore (12345));
	}

	[Fact]
	public void WheelFrictionFollowsTheCarAndItsGrip ()
	{
		Start ("Garage");
		WheelFrictionCurve forward = Account.instance.getForwardWheelCollider (1, 2);
		WheelFrictionCurve sideward = Account.instance.getSidewardWheelCollider (0, 3);
		Assert.Equal (new[] { 6340, 1726.6f, 0.274f, 5349.9f, 1425.1f, 0.2f },
			new[] { forward.extremumValue, forward.asymptoteValue, forward.stiffness, sideward.extremumValue, sideward.asymptoteValue, sideward.stiffness }, new Near ());
	}
}

