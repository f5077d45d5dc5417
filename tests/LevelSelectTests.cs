using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelSelectTests : SceneTest
{
	static LevelSelect Career ()
	{
		Start ("Garage");
		Game.Run ("Garage.Race");
		Game.Run ("LevelSelect.SelectCareer");
		return Find<LevelSelect> ();
	}

	[Fact]
	public void PlaySessionSavesThePlacementWhereAccountLoadReadsIt ()
	{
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
		Assert.Equal (2, PlayerPrefs.GetInt ("CurrentSessionCurrentLevel"));
		Assert.Equal (2, Account.instance.currentSession.currentLevel);
	}

	[Fact]
	public void CarouselsShowTheirNeighbours ()
	{
		LevelSelect select = Career ();
		Assert.Equal (new[] { "session2_thumb", "session1_thumb", "session2_thumb" }, new[] { select.PreviousSessionSprite.SpriteName, select.CurrentSessionSprite.SpriteName, select.NextSessionSprite.SpriteName });
		Game.Run ("LevelSelect.SetLevels 0");
		Assert.Equal (new[] { "level5_thumb", "level1_thumb", "level2_thumb" }, new[] { select.PreviousLevelSprite.SpriteName, select.CurrentLevelSprite.SpriteName, select.NextLevelSprite.SpriteName });
	}
}
