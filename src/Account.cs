/*
 * Keeps the player's saved profile (money, car upgrades and unlocks, session progress, difficulty
 * and game mode) and moves it between fields and PlayerPrefs. On Start, if the scene has no
 * GameManager, it sets itself as the static instance, loads saved values, increments a launch
 * counter and starts the Garage. Load reads every key with a default. Save writes money and car
 * data, while MiniSave writes only money, objectives and the ads flag. Helpers format numbers as
 * text and build wheel friction curves from a car index and upgrade level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
// Account data
public class Account : MonoBehaviour
{
    public static Account instance;
    public Publication publicationCodes;
    public GameState gameState;
	public int Money = 0;
	public bool Ads = false;
    [NonSerialized]
	public int CurrentCar = 0;
    public int CompletedObjectives = 0;
    public int PowerPerUpgrade = 0;
    public int TorquePerUpgrade = 0;
    public float GripPerUpgrade = 0;
    public float NitroPerUpgrade = 0;

    public int PricePerPower = 0;
    public int PricePerTorque = 0;
    public int PricePerGrip = 0;
    public float PricePerNitro = 0;
    public Session currentSession;
    public Ladder currentLadder;
    public int Difficulty = 0;
    [NonSerialized]
    public string selectedLevel = "";

    [NonSerialized]
    public int ObjectivesRequiredPerLevel = 5;

    public List<Car> Cars = new List<Car>();
    void Start()
    {
        // When a GameManager is found, nothing here calls startAccount, so instance stays unset
        // until some caller runs it.
        if (FindObjectOfType(typeof(GameManager)) as GameManager == null)
        {
            startAccount();
            // Increments the counter once for each Start that passes the check above.
            int rateCounter = PlayerPrefs.GetInt("RateCounter", 0);
            PlayerPrefs.SetInt("RateCounter", rateCounter + 1);
            (FindObjectOfType(typeof(Garage)) as Garage).startGarage();
        }
    }

    public void startAccount()
    {
        instance = this;
        Load();
    }

    public void Load()
    {
        Money = PlayerPrefs.GetInt("Money", 0);
        CompletedObjectives = PlayerPrefs.GetInt("CompletedObjectives", 0);
        CurrentCar = PlayerPrefs.GetInt("CurrentCar", 0);
        selectedLevel = PlayerPrefs.GetString("selectedLevel", string.Empty);
        Ads = Convert.ToBoolean(PlayerPrefs.GetInt("Ads", 0));

        // Keys are the car Name plus a suffix, so cars sharing a Name share saved values. The
        // saved-or-zero value replaces the field initializers of 1.
        for(int i = 0; i < Cars.Count; i++)
        {
            Cars[i].PowerUpgrade = PlayerPrefs.GetInt(Cars[i].Name + "PowerUpgrade", 0);
            Cars[i].TorqueUpgrade = PlayerPrefs.GetInt(Cars[i].Name + "TorqueUpgrade", 0);
            Cars[i].GripUpgrade = PlayerPrefs.GetFloat(Cars[i].Name + "GripUpgrade", 0);
            Cars[i].NitroUpgrade = PlayerPrefs.GetInt(Cars[i].Name + "NitroUpgrade", 0);
            // The first car in the list defaults to unlocked and all others default to locked, so
            // a fresh profile always has one usable car.
            if (i == 0)
            {
                Cars[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Cars[i].Name + "Unlocked", 1));
            }
            else {
                Cars[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Cars[i].Name + "Unlocked", 0));
            }
        }

        // Appends four entries to Levels, which must already exist. Slot i defaults to level i, so
        // a fresh profile gets 0, 1, 2, 3.
        for (int i = 0; i < 4; i++)
        {
            currentSession.Levels.Add(PlayerPrefs.GetInt("CurrentSessionLevel" + i.ToString(), i));
        }
        // Defaults to the first level just read into Levels.
        currentSession.currentLevel = PlayerPrefs.GetInt("CurrentSessionCurrentLevel", currentSession.Levels[0]);
        currentSession.currentPlacement = PlayerPrefs.GetInt("CurrentSessionPlacement", 0);
        Difficulty = PlayerPrefs.GetInt("Difficulty", 0);
        // Stored as an int, so 0 means None on a fresh profile.
        gameState = (GameState)PlayerPrefs.GetInt("GameState", 0);
    }

    /// <summary>
    /// Saves only values that change without car edits; car data is written only by Save.
    /// </summary>
    public void MiniSave()
    {
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("CompletedObjectives", CompletedObjectives);
        PlayerPrefs.SetInt("Ads", Convert.ToInt32(Ads));   
    }

    /// <summary>
    /// Session, Difficulty, gameState and selectedLevel are read by Load but not written here.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("CompletedObjectives", CompletedObjectives);
        PlayerPrefs.SetInt("CurrentCar", CurrentCar);
        PlayerPrefs.SetInt("Ads", Convert.ToInt32(Ads));

        for (int i = 0; i < Cars.Count; i++)
        {
            PlayerPrefs.SetInt(Cars[i].Name + "PowerUpgrade", Cars[i].PowerUpgrade);
            PlayerPrefs.SetInt(Cars[i].Name + "TorqueUpgrade", Cars[i].TorqueUpgrade);
            PlayerPrefs.SetFloat(Cars[i].Name + "GripUpgrade", Cars[i].GripUpgrade);
            PlayerPrefs.SetInt(Cars[i].Name + "NitroUpgrade", Cars[i].NitroUpgrade);
            PlayerPrefs.SetInt("Money", Money);
            PlayerPrefs.SetInt(Cars[i].Name + "Unlocked", Convert.ToInt32(Cars[i].Unlocked));
        }
    }

    public string ConvertMoney(int money)
    {
        // The "C" format follows the current culture. With dollar and comma grouping, 1234 becomes
        // "$1,234.00", then "$1,234", then "$1.234".
        string moneyString = money.ToString("C");
        moneyString = moneyString.Replace(".00", string.Empty);
        moneyString = moneyString.Replace(",", ".");

        return moneyString;
    }

    public string ConvertScore(int score)
    {
        // Same steps as ConvertMoney but drops the dollar sign, so 1234 becomes "1.234".
        string scoreString = score.ToString("C");
        scoreString = scoreString.Replace(".00", string.Empty);
        scoreString = scoreString.Replace("$", string.Empty);
        scoreString = scoreString.Replace(",", ".");

        return scoreString;
    }

    public WheelFrictionCurve getForwardWheelCollider(int index, int upgrade)
    {
        // One-based car index. For index 0 and upgrade 5 the curve gets extremumValue 6250,
        // asymptoteValue 1666.5 and stiffness 0.295.
        int carIndex = index + 1;
        return new WheelFrictionCurve
        {
            extremumSlip = 1f,
            extremumValue = 6000 + carIndex * 150 + 20 * upgrade,
            asymptoteSlip = 2f,
            asymptoteValue = 1500 + (carIndex) * 100 + 13.3f * upgrade,
            stiffness = 0.3f - carIndex * 0.015f + 0.002f * upgrade
        };
    }

    public WheelFrictionCurve getSidewardWheelCollider(int index, int upgrade)
    {
        // For index 1 and upgrade 0 the curve gets extremumValue 5500 and asymptoteValue 1500.
        // Stiffness stays 0.2 for every car and upgrade.
        int carIndex = index + 1;
        return new WheelFrictionCurve
        {
            extremumSlip = 1f,
            extremumValue = 5000 + carIndex * 250 + 33.3f *upgrade,
            asymptoteSlip = 2f,
            asymptoteValue = 1250 + (carIndex) * 125 + 16.7f * upgrade,
            stiffness = 0.2f
        };
    }

    [System.Serializable]
    public class Publication
    {
        public string PackageName;
        public string InterstitialAndroid;
        public string Supersonic;
        public string houseAd;
    }

    /// <summary>
    /// Saved as its int value under "GameState", so reordering members changes what saved profiles
    /// load as.
    /// </summary>
    public enum GameState
    {
        None,
        TimedRun,
        Career,
        Championship
    };

    [System.Serializable]
    public class Car
    {
        public string Name;
        public GameObject Model;
        public GameObject MenuModel;
        public string Logo;
        public int StartPower;
        public int StartTorque;
        public float Grip;
        public float Nitro;
        [NonSerialized]
        public float NitroBurnRate = 0.1f;
        public float scoreMultiplier;
        /// <summary>
        /// Load overwrites these upgrade defaults with the saved value, or 0 if none is saved.
        /// </summary>
        public int PowerUpgrade = 1;
        public int TorqueUpgrade = 1;
        public float GripUpgrade = 1f;
        public int NitroUpgrade = 1;
        public bool Unlocked = false;
        public int Price = 0;
    }

    [System.Serializable]
    public class Session
    {
        public int index = 0;
        /// <summary>
        /// Load appends four level numbers here, and currentLevel defaults to the first of them.
        /// </summary>
        public List<int> Levels;
        public int currentLevel;
        public int currentPlacement;

    }

    [System.Serializable]
    public class Ladder
    {
        public int currentRound = 0;
        public bool playerWins = false;
        public string winner;
        public List<string> Round1 = new List<string>();
        public List<string> Round2 = new List<string>();
        public List<string> Round3 = new List<string>();
    }
}
