/*
 * Checks the level select that the Garage's Race button opens. The tests cover which levels and
 * sessions the saved unlock keys open, how the level and session carousels wrap, and what
 * PlayLevel and PlaySession store before the game scene loads. Select starts the Garage with the
 * given saved pairs and presses Race, and Career then opens the career screen, so each test works
 * on the LevelSelect that this path built.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelSelectTests : SceneTest
{
	static LevelSelect Select (params object[] prefs)
	{
		Start ("Garage", prefs);
		Game.Run ("Garage.Race");
		return Find<LevelSelect> ();
	}

	static LevelSelect Career (params object[] prefs)
	{
		LevelSelect select = Select (prefs);
		Game.Run ("LevelSelect.SelectCareer");
		return select;
	}

	[Fact]
	public void PlaySessionSavesThePlacementWhereAccountLoadReadsIt ()
	{
		// The placement is set straight on the first session's data, and PlaySession saves it, so
		// the account that the game scene then reads holds 2.
		Career ().Sessions[0].session.currentPlacement = 2;
		Game.Run ("LevelSelect.PlaySession");
		Assert.Equal (2, Account.instance.currentSession.currentPlacement);
	}

	[Fact]
	public void TheChosenSessionLevelIsTheOneSavedAndLoaded ()
	{
		Career ();
		Game.Run ("LevelSelect.SessionLevel3Clicked");
		Game.Run ("LevelSelect.PlaySession");
		// The third level button selects index 2, which is saved and read back alike.
		Assert.Equal (2, PlayerPrefs.GetInt ("CurrentSessionCurrentLevel"));
		Assert.Equal (2, Account.instance.currentSession.currentLevel);
	}

	[Fact]
	public void CarouselsShowTheirNeighbours ()
	{
		LevelSelect select = Career ();
		// With two sessions, both neighbours of the first are the second; with five levels, the
		// one before the first is the fifth.
		Assert.Equal (new[] { "session2_thumb", "session1_thumb", "session2_thumb" }, new[] { select.PreviousSessionSprite.SpriteName, select.CurrentSessionSprite.SpriteName, select.NextSessionSprite.SpriteName });
		Game.Run ("LevelSelect.SetLevels 0");
		Assert.Equal (new[] { "level5_thumb", "level1_thumb", "level2_thumb" }, new[] { select.PreviousLevelSprite.SpriteName, select.CurrentLevelSprite.SpriteName, select.NextLevelSprite.SpriteName });
	}

	[Fact]
	public void RaceOpensLevelSelectWhereTheLastPlayLeftIt ()
	{
		Start ("Garage", "LastPlayedLevel", 2, "LastPlayedSession", 1, "Session2Unlocked", 1);
		Garage g = Find<Garage> ();
		Game.Run ("Garage.Race");
		LevelSelect s = Find<LevelSelect> ();
		Assert.False (g.GarageUI.IsVisible || Account.instance.Cars[0].MenuModel.activeSelf || s.LoadingScreen.IsVisible || s.CareerScreen.IsVisible);
		Assert.True (g.LevelSelect.IsVisible && s.GameModeScreen.IsVisible);
		// The saved LastPlayedLevel 2 and LastPlayedSession 1 come back as the current indices.
		Assert.Equal (new[] { 2, 1 }, new[] { s.currentLevel, s.currentSession });
		Assert.True (s.Levels[0].Unlocked && s.Sessions[0].Unlocked && s.Sessions[0].LevelUnlocks[0] && s.Sessions[1].LevelUnlocks[0]);
	}

	[Fact]
	public void UnlocksAreReadInOrderUpToTheFirstLockedSession ()
	{
		LevelSelect s = Select ("Level2Unlocked", 1, "Level4Unlocked", 1, "Session1LevelUnlocks2Unlocked", 1, "Session2LevelUnlocks1Unlocked", 1);
		// Level1 is open with no key, and Level2Unlocked and Level4Unlocked open the second and
		// fourth levels.
		Assert.Equal (new[] { true, true, false, true, false }, s.Levels.ConvertAll (l => l.Unlocked));
		// The first level of an open session is open, and Session1LevelUnlocks2Unlocked opens
		// index 2, so the level number in this key counts from zero.
		Assert.Equal (new List<bool> { true, false, true, false }, s.Sessions[0].LevelUnlocks);
		// Session2 is locked, so its unlock key and even its first level stay false.
		Assert.Equal (new List<bool> { false, false, false, false }, s.Sessions[1].LevelUnlocks);
		Assert.False (s.Sessions[1].Unlocked);
	}

	[Fact]
	public void FreeRidePlaysTheShownLevel ()
	{
		LevelSelect s = Select ("Level2Unlocked", 1);
		Game.Run ("LevelSelect.SelectFreeRide");
		Assert.True (s.FreeRideScreen.IsVisible);
		Assert.False (s.CareerScreen.IsVisible || s.ChampionshipScreen.IsVisible);
		Game.Run ("LevelSelect.NextLevel");
		Assert.Equal (new[] { "Level2", "Reward: $1.000" }, new[] { s.LevelName.Text, s.LevelObjectives.Text });
		Assert.True (s.LevelPlayButton.IsEnabled);
		Assert.False (s.LevelLocked.IsVisible);
		Account.instance.Money = 77;
		Game.Run ("LevelSelect.PlayLevel");
		Assert.True (s.LoadingScreen.IsVisible);
		// Level2 is index 1, GameState 1 is stored for free ride against 2 for career, and the
		// money held is saved too.
		Assert.Equal (new[] { 1, 1, 1000, 0, 77 }, new[] { PlayerPrefs.GetInt ("LastPlayedLevel"), PlayerPrefs.GetInt ("GameState"), PlayerPrefs.GetInt ("Reward"), PlayerPrefs.GetInt ("Difficulty"), PlayerPrefs.GetInt ("Money") });
		// Playing Level2 names Level3Unlocked as the key to set next.
		Assert.Equal (new[] { "Level2", "Level3Unlocked" }, new[] { PlayerPrefs.GetString ("selectedLevel"), PlayerPrefs.GetString ("NextUnlock") });
		Assert.NotNull (Find<GameManager> ());
	}

	[Fact]
	public void LevelCarouselWrapsAndALockedLevelCannotBePlayed ()
	{
		LevelSelect s = Select ();
		Game.Run ("LevelSelect.SelectFreeRide");
		Game.Run ("LevelSelect.PreviousLevel");
		Assert.Equal (new[] { "Level5", "Complete the last level" }, new[] { s.LevelName.Text, s.LevelObjectives.Text });
		Assert.True (s.LevelLocked.IsVisible);
		Assert.False (s.LevelPlayButton.IsEnabled);
		Game.Run ("LevelSelect.NextLevel");
		Assert.Equal ("Level1", s.LevelName.Text);
	}

	[Fact]
	public void TheLastLevelUnlocksNothing ()
	{
		Select ();
		Game.Run ("LevelSelect.SetLevels 4");
		Game.Run ("LevelSelect.PlayLevel");
		// The key is written as an empty string, since the null default would show it as missing.
		Assert.Equal ("", PlayerPrefs.GetString ("NextUnlock", null));
	}

	[Fact]
	public void CareerShowsTheSessionAndPlaysTheChosenLevel ()
	{
		LevelSelect s = Career ("Session1Scores1", 1000);
		Assert.True (s.CareerScreen.IsVisible);
		// Session1Scores1 holds the score of the session's second level, so Medal2 is gold while
		// Medal1 stays blank.
		Assert.Equal (new[] { "Session1", "Level1", "Level4", "level4_thumb", "", "gold_medal" }, new[] { s.SessionName.Text, s.SessionLevel1Name.Text, s.SessionLevel4Name.Text, s.SessionLevel4.SpriteName, s.Medal1.SpriteName, s.Medal2.SpriteName });
		Assert.True (s.Lock2.IsVisible);
		Game.Run ("LevelSelect.SessionLevel2Clicked");
		Assert.Equal (new[] { Color.grey, Color.white }, new[] { s.SessionLevel1.Color, s.SessionLevel2.Color });
		// The three requirements fall by 300 per place from 1000 for this session, which is played
		// on difficulty 0.
		Assert.Equal (new[] { "1.000 Points", "700 Points", "400 Points", "Best score: 1.000", "Reward: $200" },
			new[] { s.RequirementFirst.Text, s.RequirementSecond.Text, s.RequirementThird.Text, s.BestScore.Text, s.SessionObjectives.Text });
		Assert.False (s.SessionPlayButton.IsEnabled);
		Assert.True (s.UnlockRequirements.IsVisible);
		Game.Run ("LevelSelect.SessionLevel1Clicked");
		Assert.True (s.SessionPlayButton.IsEnabled);
		Assert.False (s.UnlockRequirements.IsVisible);
		Game.Run ("LevelSelect.PlaySession");
		Assert.Equal (new[] { 0, 2, 1, 4, 100, 0 }, new[] { PlayerPrefs.GetInt ("LastPlayedSession", -1), PlayerPrefs.GetInt ("GameState"), PlayerPrefs.GetInt ("CurrentSessionLevel0"), PlayerPrefs.GetInt ("CurrentSessionLevel3"), PlayerPrefs.GetInt ("Reward"), PlayerPrefs.GetInt ("Difficulty", -1) });
		// ScoreString names the key that the played level's score goes under, the same key form
		// that Session1Scores1 used above.
		Assert.Equal (new[] { "Level1", "Session1Scores0", "Session1LevelUnlocks1Unlocked" }, new[] { PlayerPrefs.GetString ("selectedLevel"), PlayerPrefs.GetString ("ScoreString"), PlayerPrefs.GetString ("NextUnlock") });
		Assert.NotNull (Find<GameManager> ());
	}

	[Fact]
	public void SessionCarouselWrapsToALockedSession ()
	{
		LevelSelect s = Career ();
		Game.Run ("LevelSelect.PreviousSession");
		Assert.Equal ("Session2", s.SessionName.Text);
		Assert.True (s.SessionLocked.IsVisible);
		Assert.False (s.SessionPlayButton.IsEnabled);
		Game.Run ("LevelSelect.NextSession");
		Assert.Equal ("Session1", s.SessionName.Text);
	}

	[Theory]
	[InlineData (0, 1, "Session1LevelUnlocks2Unlocked")]
	[InlineData (0, 3, "Session2Unlocked")]
	[InlineData (1, 3, "CareerCompleted")]
	public void PlaySessionUnlocksTheNextLevelThenTheNextSessionThenCompletesTheCareer (int session, int level, string next)
	{
		Career ();
		// The indices count from zero: finishing the last of four levels unlocks the next session,
		// and finishing the last level of the last session completes the career.
		Game.Run ("LevelSelect.SetSessions " + session);
		Game.Run ("LevelSelect.SelectSessionLevel " + level);
		Game.Run ("LevelSelect.PlaySession");
		Assert.Equal (next, PlayerPrefs.GetString ("NextUnlock"));
	}

	// Session2 is played on difficulty 1: 1000 + 200 for first, 300 less a place
	[Theory]
	[InlineData (1200, "gold_medal")]
	[InlineData (900, "silver_medal")]
	[InlineData (600, "bronze_medal")]
	[InlineData (599, "")]
	public void MedalsFollowTheScore (int score, string medal)
	{
		// NextSession moves from Session1 to Session2, whose first medal follows Session2Scores0.
		LevelSelect s = Career ("Session2Scores0", score);
		Game.Run ("LevelSelect.NextSession");
		Assert.Equal (medal, s.Medal1.SpriteName);
	}

	[Fact]
	public void ChampionshipLocksWhatTheProfileHasNotUnlocked ()
	{
		LevelSelect s = Select ("MediumChampionshipUnlocked", 1);
		Game.Run ("LevelSelect.SelectChampionship");
		// Medium is open because its key is set, while hard stays locked without one.
		Assert.True (s.ChampionshipScreen.IsVisible && s.mediumChampionshipButton.IsEnabled && s.hardChampionshipLocked.IsVisible);
		Assert.False (s.mediumChampionshipLocked.IsVisible || s.hardChampionshipButton.IsEnabled || s.CareerScreen.IsVisible);
	}
}
