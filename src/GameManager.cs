using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

using static GameColors;

/// <summary>
/// Persists between scenes and holds all info used in SinglePlayer
/// </summary>
public class GameManager : MonoBehaviour
{
	// Singleton object accessors for its scripts
	public static GameManager gameManager = null;

	// Global info to be saved
	[System.Serializable]
	public class Player
	{
		public BodyColor bodyColor;
		public EmissionColor emissionColor;

		// Constructors
		public Player()
		{
			bodyColor = BodyColor.White;
			emissionColor = EmissionColor.Blue;
		}
		public Player(BodyColor bc, EmissionColor ec)
		{
			bodyColor = bc;
			emissionColor = ec;
		}
	}

	/// <summary>
	/// Stores all lifetime stats
	/// </summary>
	[System.Serializable]
	public class Stats
	{
		// Games
		public int matches;
		public int matchWins;
		public int matchLosses;

		// Rounds
		public int rounds;
		public int roundWins;
		public int roundLosses;
		public int roundDraws;

		// Items
		public int powerups;
		public int powerupBoost;
		public int powerupShield;
		public int powerupDisc;
		public int powerupBomb;

		// Kills
		public int kills;
		public int trailKills;
		public int cutoffKills;
		public int shieldKills;
		public int discKills;
		public int bombKills;

		// Deaths
		public int deaths;
		public int trailDeaths;
		public int wallDeaths;
		public int headonDeaths;
		public int cutoffDeaths;
		public int shieldDeaths;
		public int discDeaths;
		public int bombDeaths;

		// Miscellaneous
		public float playTime;

		public Stats()
		{
			// Games
			matches = 0;
			matchWins = 0;
			matchLosses = 0;

			// Rounds
			rounds = 0;
			roundWins = 0;
			roundLosses = 0;
			roundDraws = 0;

			// Items
			powerups = 0;
			powerupBoost = 0;
			powerupShield = 0;
			powerupDisc = 0;
			powerupBomb = 0;

			// Kills
			kills = 0;
			trailKills = 0;
			cutoffKills = 0;
			shieldKills = 0;
			discKills = 0;
			bombKills = 0;

			// Deaths
			deaths = 0;
			trailDeaths = 0;
			wallDeaths = 0;
			headonDeaths = 0;
			cutoffDeaths = 0;
			shieldDeaths = 0;
			discDeaths = 0;
			bombDeaths = 0;

			// Miscellaneous
			playTime = 0;
		}
	}

	// Deletes current save and starts new save
	[SerializeField]
	private bool debugMode;

	[HideInInspector]
	public Player player1;
	[HideInInspector]
	public int level;
	[HideInInspector]
	public int experience;
	[HideInInspector]
	public int credits;
	[HideInInspector]
	public int[] powerups;
	[HideInInspector]
	public IntArray[] powerupUpgrades;
	[HideInInspector]
	public BoolArray[] colorsPurchased;
	[HideInInspector]
	public Stats playerStats;
	[HideInInspector]
	public Stats onlineStats;
	[HideInInspector]
	public bool isCasual;
	[HideInInspector]
	public float musicVolume;
	[HideInInspector]
	public float sfxVolume;
	[HideInInspector]
	public bool firstLoad;

	/// <summary>
	/// Sets the persisting instance of this object
	/// </summary>
	private void Awake()
	{
		// Make this persist between scenes
		if (gameManager == null)
		{
			gameManager = this;
			DontDestroyOnLoad(gameManager);
		}
		else if (this != gameManager)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Loads data from a file or create a new save if there is none
	/// </summary>
	void Start()
	{
		if (debugMode == true)
			Delete();
		
		credits = -1;
		Load();

		if (credits == -1)
		{
			// Assign default values
			player1 = new Player();
			playerStats = new Stats();
			onlineStats = new Stats();
			level = 1;
			experience = 0;
			credits = 0;
			powerups = new int[4] { 5, 5, 5, 5 };
			powerupUpgrades = new IntArray[4];
			for (int powerupUpgradeIndex = 0; powerupUpgradeIndex < powerupUpgrades.Length; powerupUpgradeIndex++)
			{
				powerupUpgrades[powerupUpgradeIndex] = new IntArray(3);
				for (int upgradeIndex = 0; upgradeIndex < powerupUpgrades[powerupUpgradeIndex].intArray.Length; upgradeIndex++)
				{
					powerupUpgrades[powerupUpgradeIndex].intArray[upgradeIndex] = 1;
				}
			}
			colorsPurchased = new BoolArray[2];
			for (int bodyIndex = 0; bodyIndex < 2; bodyIndex++)
			{
				colorsPurchased[bodyIndex] = new BoolArray(6);
			}
			colorsPurchased[0].boolArray[0] = true;

			// Just use default setting number for music/sfx volume
			isCasual = true;
			musicVolume = 0f;
			sfxVolume = 0f;
			firstLoad = true;
			Save();
		}
	}

	/// <summary>
	/// Saves the global variables into a file
	/// </summary>
	public void Save()
	{
		// Create binary formatter and file stream
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat");

		// Serialize save game data to file stream
		PlayerData data = new PlayerData();
		data.savedPlayer1 = player1;
		data.savedLevel = level;
		data.savedExperience = experience;
		data.savedCredits = credits;
		data.savedPowerups = powerups;
		data.savedPowerupUpgrades = powerupUpgrades;
		data.savedColorsPurchased = colorsPurchased;
		data.savedPlayerStats = playerStats;
		data.savedOnlineStats = onlineStats;
		data.savedIsCasual = isCasual;
		data.savedMusicVolume = musicVolume;
		data.savedSfxVolume = sfxVolume;
		bf.Serialize(file, data);

		// Close file stream
		file.Close();
		Debug.Log("Game saved");
	}

	/// <summary>
	/// Loads the information from the player info file
	/// </summary>
	public void Load()
	{
		// Check for file existence
		if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
		{
			// Create binary formatter and open file stream
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new PlayerDataBinder();
			FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);

			// Deserialize file stream to save game data; a save that can't be read leaves credits
			// at -1, so Start assigns the defaults
			PlayerData data;
			try
			{
				data = (PlayerData)bf.Deserialize(file);
			}
			catch (SerializationException)
			{
				return;
			}
			finally
			{
				// Close file stream
				file.Close();
			}

			player1 = data.savedPlayer1;
			level = data.savedLevel;
			experience = data.savedExperience;
			credits = data.savedCredits;
			powerups = data.savedPowerups;
			powerupUpgrades = data.savedPowerupUpgrades;
			colorsPurchased = data.savedColorsPurchased;
			playerStats = data.savedPlayerStats;
			onlineStats = data.savedOnlineStats;
			isCasual = data.savedIsCasual;
			musicVolume = data.savedMusicVolume;
			sfxVolume = data.savedSfxVolume;
			Debug.Log("Game loaded");
		}
	}

	/// <summary>
	/// Deletes the player info file, for debugging purposes
	/// </summary>
	public void Delete()
	{
		// Check for file existence
		if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
		{
			// Delete the file
			File.Delete(Application.persistentDataPath + "/playerInfo.dat");
			Debug.Log("Game save deleted");
		}
	}

	// Calculates the total stats that aren't computed automatically
	public void CalculateStats()
	{
		// Player 1
		playerStats.matches = playerStats.matchWins + playerStats.matchLosses;
		playerStats.rounds = playerStats.roundWins + playerStats.roundLosses + playerStats.roundDraws;
		playerStats.powerups = playerStats.powerupShield + playerStats.powerupDisc + playerStats.powerupBoost + playerStats.powerupBomb;
		playerStats.kills = playerStats.trailKills + playerStats.cutoffKills + playerStats.shieldKills + playerStats.discKills + playerStats.bombKills;
		playerStats.deaths = playerStats.trailDeaths + playerStats.wallDeaths + playerStats.headonDeaths + playerStats.cutoffDeaths + playerStats.shieldDeaths + playerStats.discDeaths + playerStats.bombDeaths;
		playerStats.playTime = Mathf.Round(playerStats.playTime);

		// Online Player
		onlineStats.headonDeaths = onlineStats.roundDraws;
		onlineStats.matches = onlineStats.matchWins + onlineStats.matchLosses;
		onlineStats.rounds = onlineStats.roundWins + onlineStats.roundLosses + onlineStats.roundDraws;
		onlineStats.powerups = onlineStats.powerupShield + onlineStats.powerupDisc + onlineStats.powerupBoost + onlineStats.powerupBomb;
		onlineStats.kills = onlineStats.trailKills + onlineStats.cutoffKills + onlineStats.shieldKills + onlineStats.discKills + onlineStats.bombKills;
		onlineStats.deaths = onlineStats.trailDeaths + onlineStats.wallDeaths + onlineStats.headonDeaths + onlineStats.cutoffDeaths + onlineStats.shieldDeaths + onlineStats.discDeaths + onlineStats.bombDeaths;
		onlineStats.playTime = Mathf.Round(onlineStats.playTime);
	}
}

/// <summary>
/// The class to be serialized and saved
/// </summary>
[System.Serializable]
class PlayerData
{
	public GameManager.Player savedPlayer1;
	public int savedLevel;
	public int savedExperience;
	public int savedCredits;
	public int[] savedPowerups;
	public IntArray[] savedPowerupUpgrades;
	public BoolArray[] savedColorsPurchased;
	public GameManager.Stats savedPlayerStats;
	public GameManager.Stats savedOnlineStats;
	public bool savedIsCasual;
	public float savedMusicVolume;
	public float savedSfxVolume;
}

/// <summary>
/// Restricts reading the save file to the save game types
/// </summary>
sealed class PlayerDataBinder : SerializationBinder
{
	private static readonly HashSet<string> allowedTypes = new HashSet<string>
	{
		typeof(PlayerData).FullName,
		typeof(GameManager.Player).FullName,
		typeof(GameManager.Stats).FullName,
		typeof(IntArray).FullName,
		typeof(BoolArray).FullName,
		typeof(BodyColor).FullName,
		typeof(EmissionColor).FullName
	};

	public override System.Type BindToType(string assemblyName, string typeName)
	{
		string elementName = typeName.EndsWith("[]") ? typeName.Substring(0, typeName.Length - 2) : typeName;
		if (!allowedTypes.Contains(elementName))
		{
			throw new SerializationException("Unexpected type in save file: " + typeName);
		}
		return typeof(PlayerData).Assembly.GetType(typeName);
	}
}
