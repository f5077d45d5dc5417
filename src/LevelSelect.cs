/*
 * Drives the race menu with three modes: a free-ride carousel over Levels, a career carousel over
 * Sessions of four levels each with medals and per-level locks, and championship buttons gated by
 * PlayerPrefs flags. startLevelSelect restores the last indices and rebuilds unlock state from
 * PlayerPrefs before any panel is shown. The Play methods write the chosen track, mode, reward and
 * difficulty, plus the name of the next unlock key, into PlayerPrefs, and PlaySession also puts
 * its session into Account.instance. Both then save the account and load the Stadium scene. This
 * class only reads unlock keys and passes the next one on in NextUnlock, so key names built in the
 * Play methods must match those read in CheckUnlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelect : MonoBehaviour 
{
	/// <summary>
	/// One free-ride track. Its position in Levels gives its scene name ("Level" + index + 1), and
	/// its points fields set the career medal thresholds used in calcMedal and SelectSessionLevel.
	/// </summary>
	[Serializable]
	public class Level
	{
		public string LevelName;
		public int thisLevel;
		public string SpriteName;
		public int Difficulty; // 0 easy, 1 medium, 2 hard
		public int pointsForBasicFirstPlace;
		public int pointsPerDifficulty;
		public int pointsPerPlacement;
		public bool Unlocked;
		public int Reward;
	}
	/// <summary>
	/// One career entry. session.Levels holds 1-based level numbers, which are turned into Levels
	/// indices by subtracting 1. LevelUnlocks and Rewards are indexed by a level's position in the
	/// session, and SetSessions reads positions 0 to 3, so each of these lists needs at least four
	/// entries.
	/// </summary>
	[Serializable]
	public class Session
	{
		public string LevelName;
		public int thisSession;
		public string SpriteName;
		public int Difficulty; // 0 easy, 1 medium, 2 hard
		public Account.Session session;
		public bool Unlocked;
		public int Reward;
		public List<bool> LevelUnlocks = new List<bool>();
		public List<int> Rewards = new List<int>();
	}
	/// <summary>
	/// Order matters: levels unlock front to back in CheckUnlocks, and the carousel wraps at both
	/// ends.
	/// </summary>
	public List<Level> Levels = new List<Level>();
	public List<Session> Sessions = new List<Session>();
	/// <summary>
	/// Indices of the shown level and session, restored from and saved to PlayerPrefs as
	/// LastPlayedLevel and LastPlayedSession.
	/// </summary>
	public int currentLevel;
	public int currentSession;
	/// <summary>
	/// Reloaded from PlayerPrefs each time the championship screen opens.
	/// </summary>
	public bool MediumChampionshipUnlocked;
	public bool HardChampionshipUnlocked;

	public dfSprite PreviousLevelSprite, CurrentLevelSprite, NextLevelSprite;
	public dfLabel LevelName;
	public dfSprite LevelLocked;
	public dfLabel LevelObjectives;
	public dfButton LevelPlayButton;

	public dfSprite PreviousSessionSprite, CurrentSessionSprite, NextSessionSprite;
	public dfLabel SessionName;
	public dfSprite SessionLocked;
	public dfLabel SessionObjectives;
	public dfButton SessionPlayButton;

	public dfSprite SessionLevel1, SessionLevel2, SessionLevel3, SessionLevel4, Lock2, Lock3, Lock4;
	public dfLabel SessionLevel1Name, SessionLevel2Name, SessionLevel3Name, SessionLevel4Name;
	public dfSprite Medal1, Medal2, Medal3, Medal4;
	/// <summary>
	/// Position 0 to 3 of the selected level within the current session. PlaySession uses it to
	/// pick the track, reward, score key and next unlock.
	/// </summary>
	int currentSelectedSessionLevel;
	/// <summary>
	/// Thumbnail currently highlighted white. It is greyed when another level is selected.
	/// </summary>
	dfSprite currentSessionSprite;
	public dfLabel RequirementFirst, RequirementSecond, RequirementThird, BestScore, UnlockRequirements;

	public dfSprite LoadingScreen;

	public dfSprite GameModeScreen;
	public dfSprite CareerScreen;
	public dfSprite ChampionshipScreen, FreeRideScreen;

	public dfButton mediumChampionshipButton, hardChampionshipButton;
	public dfSprite mediumChampionshipLocked, hardChampionshipLocked;

	// Use this for initialization
	public void startLevelSelect () 
	{
		// Before any race has been played, both indices default to the first entry.
		currentLevel = PlayerPrefs.GetInt ("LastPlayedLevel",0);
		currentSession = PlayerPrefs.GetInt ("LastPlayedSession",0);
		// The first level counts as unlocked when it has no saved key, and the others count as
		// locked.
		for (int i = 0; i < Levels.Count; i++) {
			if(i == 0) {
				Levels[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Levels[i].LevelName + "Unlocked", 1));
			} else {
				Levels[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Levels[i].LevelName + "Unlocked",0));
			}
		}
		CheckUnlocks ();
		LoadingScreen.IsVisible = false;
		GameModeScreen.IsVisible = true;
		CareerScreen.IsVisible = false;
		ChampionshipScreen.IsVisible = false;
		FreeRideScreen.IsVisible = false;
	}

	void CheckUnlocks() {
		// Level 0 is always open. The scan marks later levels unlocked only while their flags run
		// on without a gap, and it stops at the first level whose flag is not 1.
		Levels[0].Unlocked = true;
		for (int i = 1; i < Levels.Count; i++) {
			if(PlayerPrefs.GetInt(Levels[i].LevelName + "Unlocked",0) == 1) {
				Levels[i].Unlocked = true;
			} else {
				break;
			}
		}

		// Sessions are read in order, and the loop stops at the first locked one without reading
		// later sessions. The first session and its first level are always open, and every
		// unlocked session opens its first level. Level keys take the form session name +
		// "LevelUnlocks" + position + "Unlocked", the same form PlaySession writes into
		// NextUnlock.
		for (int i = 0; i < Sessions.Count; i++) {
			if(PlayerPrefs.GetInt(Sessions[i].LevelName + "Unlocked",0) == 1) {
				Sessions[i].Unlocked=true;
			}
			Sessions[0].Unlocked = true;
			Sessions[0].LevelUnlocks[0] = true;
			if(Sessions[i].Unlocked) {
				for(int j = 0; j < Sessions[i].LevelUnlocks.Count; j++) {
					if(PlayerPrefs.GetInt(Sessions[i].LevelName + "LevelUnlocks" + j + "Unlocked",0) == 1) {
						Sessions[i].LevelUnlocks[j] = true;
					}
				}
				Sessions[i].LevelUnlocks[0] = true;
			} else {
				break;
			}
		}
	}

	//Below functions are used on separate set of panels in the LevelSelect
	//scene so that one panel is hidden while the other is shown.
	public void SelectCareer() {
		// SetSessions fills the career panel and, through SelectSessionLevel(0), selects the
		// session's first level.
		SetSessions (currentSession);
		ChampionshipScreen.IsVisible = false;
		FreeRideScreen.IsVisible = false;
		CareerScreen.IsVisible = true;
	}

	public void SelectChampionship() {
		MediumChampionshipUnlocked = Convert.ToBoolean(PlayerPrefs.GetInt("MediumChampionshipUnlocked",0));
		HardChampionshipUnlocked = Convert.ToBoolean(PlayerPrefs.GetInt("HardChampionshipUnlocked",0));

		// A locked championship gets its button disabled and its lock sprite shown.
		if(!MediumChampionshipUnlocked) {
			mediumChampionshipButton.Disable();
			mediumChampionshipLocked.IsVisible = true;
		}
		if(!HardChampionshipUnlocked) {
			hardChampionshipButton.Disable();
			hardChampionshipLocked.IsVisible = true;
		}

		ChampionshipScreen.IsVisible = true;
		FreeRideScreen.IsVisible = false;
		CareerScreen.IsVisible = false;
	}

	public void SelectFreeRide() {
		SetLevels (currentLevel);
		ChampionshipScreen.IsVisible = false;
		FreeRideScreen.IsVisible = true;
		CareerScreen.IsVisible = false;
	}

	//Below two functions start the actual race independently of which mode is
	//being played. Does not play while being passed off the next scene and is
	//done inside of the class of the GameObject.
	public void PlayLevel () {
		// GameState 1 marks a free-ride race and 2 a career race (see PlaySession). These keys
		// carry the choice across the scene load.
		PlayerPrefs.SetInt ("LastPlayedLevel",currentLevel);
		PlayerPrefs.SetInt ("GameState",1);
		// Scene names are 1-based, so index 0 selects "Level1".
		PlayerPrefs.SetString ("selectedLevel" , "Level" + (currentLevel+1));
		PlayerPrefs.SetInt ("Reward",Levels[currentLevel].Reward);
		PlayerPrefs.SetInt ("Difficulty", Levels [currentLevel].Difficulty);
		string nextUnlock = string.Empty;
		// The last level has no successor, so NextUnlock is stored empty.
		if (currentLevel + 1 < Levels.Count) {
			nextUnlock = Levels[currentLevel+1].LevelName + "Unlocked";
		}
		PlayerPrefs.SetString ("NextUnlock", nextUnlock);
		LoadingScreen.IsVisible = true;
		StartCoroutine(loadlevel ( ) );
	}
	private IEnumerator loadlevel ( ) {
		// The account is saved before the scene is swapped. Yielding the AsyncOperation resumes
		// the coroutine once loading is done.
		Account.instance.Save ();
		AsyncOperation async = Application.LoadLevelAsync("Stadium");
		yield return async;
	}

	//Below sets the level to be played and save the information of the level so as to
	//calculate if the level is unlocked or not. Also save the index of the scene to load.
	public void SetLevels(int _currentLevel) {
		// Neighbour indices wrap: with 10 levels, index 0 shows 9 and 1 beside it, and index 9
		// shows 8 and 0.
		int prevLevel;
		if(_currentLevel-1 < 0) {
			prevLevel = Levels.Count-1;
		} else {
			prevLevel = _currentLevel-1;
		}
		int nextLevel;
		if(_currentLevel+1 == Levels.Count) {
			nextLevel = 0;
		} else {
			nextLevel = _currentLevel+1;
		}

		PreviousLevelSprite.SpriteName = Levels[prevLevel].SpriteName;
		CurrentLevelSprite.SpriteName = Levels[_currentLevel].SpriteName;
		NextLevelSprite.SpriteName = Levels[nextLevel].SpriteName;
		// currentLevel is updated here, so NextLevel and PreviousLevel step from the level now
		// shown.
		currentLevel = _currentLevel;
		LevelName.Text = Levels[currentLevel].LevelName;
		LevelLocked.IsVisible = !Levels [currentLevel].Unlocked;
		if(Levels[currentLevel].Unlocked) {
			LevelObjectives.Text = "Reward: " + Account.instance.ConvertMoney(Levels[currentLevel].Reward);
		} else {
			LevelObjectives.Text = "Complete the last level";
		}
		
		// Locked levels cannot be started.
		LevelPlayButton.IsEnabled = Levels [currentLevel].Unlocked;
	}

	//Next and Previous refer to the arrow buttons to the right and left sides
	//of the screen
	public void NextLevel () {
		int nextLevel;
		if(currentLevel+1 >= Levels.Count) {
			nextLevel = 0;
		} else {
			nextLevel = currentLevel+1;
		}
		Debug.Log ("currentLevel @NextLevel: " + currentLevel);
		SetLevels(nextLevel);
	}
	public void PreviousLevel() {
		int prevLevel;
		if(currentLevel-1 < 0) {
			prevLevel = Levels.Count-1;
		} else {
			prevLevel = currentLevel-1;
		}
		Debug.Log ("currentLevel @PreviousLevel: " + currentLevel);
		SetLevels (prevLevel);
	}

	public void PlaySession() {
		PlayerPrefs.SetInt ("LastPlayedSession",currentSession);
		PlayerPrefs.SetInt ("GameState",2);
		// The shown session is handed to the account, and SelectSessionLevel has already set its
		// currentLevel to the chosen position.
		Account.instance.currentSession = Sessions [currentSession].session;
		// Unlike PlayLevel, no +1 is added here, because session.Levels already holds 1-based
		// numbers.
		PlayerPrefs.SetString ("selectedLevel", "Level" + Account.instance.currentSession.Levels[currentSelectedSessionLevel]);
		// Each track of the session is written as CurrentSessionLevel0, CurrentSessionLevel1 and
		// so on.
		for (int i = 0; i < Account.instance.currentSession.Levels.Count; i++) {
			PlayerPrefs.SetInt ("CurrentSessionLevel" + i.ToString(),Account.instance.currentSession.Levels [i]);
		}
		PlayerPrefs.SetInt ("CurrentSessionCurrentLevel",Account.instance.currentSession.currentLevel);
		PlayerPrefs.SetInt ("CurrentSessionPlacement", Account.instance.currentSession.currentPlacement);
		PlayerPrefs.SetInt ("SessionIndex", Account.instance.currentSession.index);
		PlayerPrefs.SetInt ("ThisSession", Sessions [currentSession].thisSession);
		PlayerPrefs.SetInt ("Reward", Sessions [currentSession].Rewards [currentSelectedSessionLevel]);
		PlayerPrefs.SetInt ("Difficulty", Sessions [currentSession].Difficulty);

		// This is the same key form that calcMedal and SelectSessionLevel read for the best score,
		// for example session name + "Scores2" for position 2.
		PlayerPrefs.SetString ("ScoreString", Sessions[currentSession].LevelName + "Scores" + currentSelectedSessionLevel);

		string nextUnlock = string.Empty;
		// The next unlock is the following level of this session, or else the next session's
		// Unlocked key, or else CareerCompleted, which Garage checks before showing its end
		// screen. For example, position 3 of 4 in session 1 of 3 gives session 2's Unlocked key.
		if (currentSelectedSessionLevel < Account.instance.currentSession.Levels.Count - 1) {
			nextUnlock = Sessions[currentSession].LevelName + "LevelUnlocks" + (currentSelectedSessionLevel + 1).ToString() + "Unlocked";
		} else if (currentSession < Sessions.Count - 1) {
			nextUnlock = Sessions[currentSession + 1].LevelName + "Unlocked";
		} else {
			nextUnlock = "CareerCompleted";
		}
		PlayerPrefs.SetString("NextUnlock", nextUnlock);
		LoadingScreen.IsVisible = true;
		StartCoroutine(loadlevel ( ) );
	}
	public void SetSessions(int _currentSession) {
		Debug.Log ("CurrentSession: " + _currentSession);
		int prevSession;
		if(_currentSession-1 < 0) {
			prevSession = Sessions.Count-1;
		} else {
			prevSession = _currentSession-1;
		}
		int nextSession;
		if(_currentSession+1 >= Sessions.Count) {
			nextSession = 0;
		} else {
			nextSession = _currentSession+1;
		}
		Debug.Log ("PrevLevel: " + prevSession + " NextLevel: " + nextSession);
		currentSession = _currentSession;
		PreviousSessionSprite.SpriteName = Sessions[prevSession].SpriteName;
		CurrentSessionSprite.SpriteName = Sessions[currentSession].SpriteName;
		NextSessionSprite.SpriteName = Sessions[nextSession].SpriteName;
		// Positions 0 to 3 are read directly, so each session needs at least four levels. A level
		// number of 0 or above Levels.Count throws.
		SessionLevel1.SpriteName = Levels[Sessions[currentSession].session.Levels[0]-1].SpriteName;
		SessionLevel2.SpriteName = Levels[Sessions[currentSession].session.Levels[1]-1].SpriteName;
		SessionLevel3.SpriteName = Levels[Sessions[currentSession].session.Levels[2]-1].SpriteName;
		SessionLevel4.SpriteName = Levels[Sessions[currentSession].session.Levels[3]-1].SpriteName;
		// Position 0 has no lock because CheckUnlocks opens the first level of every unlocked
		// session.
		Lock2.IsVisible = !Sessions[currentSession].LevelUnlocks[1];
		Lock3.IsVisible = !Sessions[currentSession].LevelUnlocks[2];
		Lock4.IsVisible = !Sessions[currentSession].LevelUnlocks[3];
		SessionLevel1Name.Text = Levels[Sessions[currentSession].session.Levels[0]-1].LevelName;
		SessionLevel2Name.Text = Levels[Sessions[currentSession].session.Levels[1]-1].LevelName;
		SessionLevel3Name.Text = Levels[Sessions[currentSession].session.Levels[2]-1].LevelName;
		SessionLevel4Name.Text = Levels[Sessions[currentSession].session.Levels[3]-1].LevelName;
		Medal1.SpriteName = calcMedal(0);
		Medal2.SpriteName = calcMedal(1);
		Medal3.SpriteName = calcMedal(2);
		Medal4.SpriteName = calcMedal(3);
		SessionName.Text = Sessions[currentSession].LevelName;
		SessionLocked.IsVisible = !Sessions[currentSession].Unlocked;
		if(Sessions[currentSession].Unlocked) {
			// This uses the previously selected position. SelectSessionLevel(0) below replaces the
			// text and enables or disables the play button for that level.
			SessionObjectives.Text = "Reward: " + Account.instance.ConvertMoney(Sessions [currentSession].Rewards[currentSelectedSessionLevel]);
		} else {
			SessionObjectives.Text = "Complete the last Session";
		}
		
		SessionPlayButton.IsEnabled = Sessions [currentSession].Unlocked;
		SelectSessionLevel (0);
	}

	//This calculates the medal received for beating the level. If current
	//player's score does not meet any requirements then no medal is shown
	//until one is met then forth.
	public string calcMedal(int sessionLevel) {
		// Gold needs the base points plus pointsPerDifficulty times the session difficulty; silver
		// and bronze are one and two placement steps lower. For example, base 1000, 200 per
		// difficulty, difficulty 2 and 150 per place give gold 1400, silver 1250 and bronze 1100,
		// so a best score of 1200 earns bronze.
		int pointsForFirst = Levels [Sessions [currentSession].session.Levels [sessionLevel] - 1].pointsForBasicFirstPlace
			+ (Levels [Sessions [currentSession].session.Levels [sessionLevel] - 1].pointsPerDifficulty * Sessions [currentSession].Difficulty);
		int currentPlayerScore = PlayerPrefs.GetInt (Sessions [currentSession].LevelName + "Scores" + sessionLevel, 0);
		if (currentPlayerScore >= pointsForFirst) {
			return "gold_medal";
		} else if (currentPlayerScore >= (pointsForFirst - Levels[Sessions[currentSession].session.Levels[sessionLevel]-1].pointsPerPlacement)) {
			return "silver_medal";
		} else if (currentPlayerScore >= (pointsForFirst - Levels[Sessions[currentSession].session.Levels[sessionLevel]-1].pointsPerPlacement*2)) {
			return "bronze_medal";
		}
		// An empty sprite name shows no medal.
		return string.Empty;
	}

	//Below sets the level in the session to be worked on while in the
	//callback to define what level should be loaded for the actual
	//racing portion.
	public void SelectSessionLevel(int sessionLevel) {
		// currentSessionSprite is null only before the first selection.
		if (currentSessionSprite != null) {
			currentSessionSprite.Color = Color.grey;
		}
		// Only 0 to 3 choose a thumbnail; any other value keeps the previous highlight.
		if (sessionLevel == 0) {
			currentSessionSprite = SessionLevel1;
		} else if (sessionLevel == 1) {
			currentSessionSprite = SessionLevel2;
		} else if (sessionLevel == 2) {
			currentSessionSprite = SessionLevel3;
		} else if (sessionLevel == 3) {
			currentSessionSprite = SessionLevel4;
		}
		currentSelectedSessionLevel = sessionLevel;
		currentSessionSprite.Color = Color.white;
		// The shown session, which PlaySession hands to the account.
		Sessions [currentSession].session.currentLevel = sessionLevel;
		// These are the same thresholds as in calcMedal, shown as the targets for first, second
		// and third place.
		int pointsForFirst = Levels [Sessions [currentSession].session.Levels [sessionLevel] - 1].pointsForBasicFirstPlace
			+ (Levels [Sessions [currentSession].session.Levels [sessionLevel] - 1].pointsPerDifficulty * Sessions [currentSession].Difficulty);
		RequirementFirst.Text = Account.instance.ConvertScore (pointsForFirst) + " Points";
		RequirementSecond.Text = Account.instance.ConvertScore (pointsForFirst - Levels[Sessions[currentSession].session.Levels[sessionLevel]-1].pointsPerPlacement) + " Points";
		RequirementThird.Text = Account.instance.ConvertScore (pointsForFirst - Levels[Sessions[currentSession].session.Levels[sessionLevel]-1].pointsPerPlacement*2) + " Points";
		BestScore.Text = "Best score: " + Account.instance.ConvertScore(PlayerPrefs.GetInt(Sessions [currentSession].LevelName + "Scores" + currentSelectedSessionLevel,0));

		SessionObjectives.Text = "Reward: " + Account.instance.ConvertMoney(Sessions [currentSession].Rewards[sessionLevel]);

		// The play button follows this level's own unlock flag, overriding the session-wide state
		// set in SetSessions.
		if (Sessions [currentSession].LevelUnlocks [sessionLevel]) {
			SessionPlayButton.Enable ();
			UnlockRequirements.IsVisible = false;
		} else {
			SessionPlayButton.Disable ();
			UnlockRequirements.IsVisible = true;
		}
	}

	/// <summary>
	/// Wraps from the last session to the first, matching the neighbour logic in SetSessions.
	/// </summary>
	public void NextSession () {
		int nextSession;
		if(currentSession+1 >= Sessions.Count) {
			nextSession = 0;
		} else {
			nextSession = currentSession+1;
		}
		SetSessions(nextSession);
	}
	public void PreviousSession() {
		int prevSession;
		if(currentSession-1 < 0) {
			prevSession = Sessions.Count-1;
		} else {
			prevSession = currentSession-1;
		}
		SetSessions (prevSession);
	}

	//Below four methods are for each session level in the session defined.
	public void SessionLevel1Clicked() {
		SelectSessionLevel (0);
	}
	public void SessionLevel2Clicked() {
		SelectSessionLevel (1);
	}
	public void SessionLevel3Clicked() {
		SelectSessionLevel (2);
	}
	public void SessionLevel4Clicked() {
		SelectSessionLevel (3);
	}
}
