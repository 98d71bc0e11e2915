/*
 * Holds the player's saved progress and turns it into game values. On Awake the component puts
 * itself in the static Player field, loads the saved PlayerData, and falls back to fresh data when
 * the file is missing or unreadable. It then picks the interface language and writes the data
 * straight back. Save and Load are static and work on Player.Data, so Player must be assigned
 * before either runs. The getter methods derive upgrade values, prices, player level and XP
 * thresholds from the level counters in PlayerData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using SmartLocalization;

public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Player instance.
	/// </summary>
	public static PlayerController Player;

	/// <summary>
	/// PlayerData. Hidden to inspector.
	/// </summary>
	[HideInInspector]
	public PlayerData Data;

	/// <summary>
	/// GameObject that hold all instance of
	/// AudioSources.
	/// </summary>
	public GameObject soundsGroup;

	/// <summary>
	/// Save game filename.
	/// </summary>
	private const string spinnerSaveFilename = "save_spinner.gd";

	public bool canShowDailyBonus = false;

	private static BinaryFormatter bf;
	private static FileStream file;

	/// <summary>
	/// Frame number of the latest write, used by Save to skip a second call in the same frame; -1
	/// never equals a frame count, so the first call always writes.
	/// </summary>
	private static int lastSaveFrame = -1;

	/// <summary>
	/// Called when the application gains or loses focus.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
		}
	}

	void Awake()
	{
		Player = this;
		// Player is set first because Load assigns through the static Player field.
		if (!Load())
		{
			Debug.Log("Save Game Missing");
			Data = new PlayerData();
		}
		else
		{
			Debug.Log("Save Game Loaded. LangID:" + Data.selectedLangID);
		}
		// Saved IDs map as 0 en, 1 de, 2 fr, 3 es, 4 pt-BR, 5 it, and -1 means no choice yet, so
		// only then does the system language decide. Example: a German system with saved ID 3
		// fails the first two tests and matches the Spanish branch.
		if ((Application.systemLanguage == SystemLanguage.English && Data.selectedLangID == -1) || Data.selectedLangID == 0)
		{
			LanguageManager.Instance.ChangeLanguage("en");
		}
		else if ((Application.systemLanguage == SystemLanguage.German && Data.selectedLangID == -1) || Data.selectedLangID == 1)
		{
			LanguageManager.Instance.ChangeLanguage("de");
		}
		else if ((Application.systemLanguage == SystemLanguage.Spanish && Data.selectedLangID == -1) || Data.selectedLangID == 3)
		{
			LanguageManager.Instance.ChangeLanguage("es");
		}
		else if ((Application.systemLanguage == SystemLanguage.French && Data.selectedLangID == -1) || Data.selectedLangID == 2)
		{
			LanguageManager.Instance.ChangeLanguage("fr");
		}
		else if ((Application.systemLanguage == SystemLanguage.Italian && Data.selectedLangID == -1) || Data.selectedLangID == 5)
		{
			LanguageManager.Instance.ChangeLanguage("it");
		}
		else
		{
			// Reached when no saved ID 0-3 or 5 matched and the system language is none of the
			// five listed; reads the default Java locale string, such as "pt_BR" or "de_AT".
			var activityClass = new AndroidJavaClass("java/util/Locale");
			var defaultType = activityClass.CallStatic<AndroidJavaObject> ("getDefault");
			var userLocale = defaultType.Call<String> ("toString");
			// && binds tighter than ||, so saved ID 4 selects Brazilian Portuguese whatever the
			// locale; the Contains checks below run only for -1 or an ID outside 0-5.
			if (userLocale.Equals ("pt_BR") && Data.selectedLangID == -1 || Data.selectedLangID == 4) 
			{
				LanguageManager.Instance.ChangeLanguage ("pt-BR");
			} 
			else if (userLocale.Contains ("de")) 
			{
				LanguageManager.Instance.ChangeLanguage ("de");
			}
			else if (userLocale.Contains ("fr")) 
			{
				LanguageManager.Instance.ChangeLanguage ("fr");
			}
			else if (userLocale.Contains ("es")) 
			{
				LanguageManager.Instance.ChangeLanguage ("es");
			}
			else if (userLocale.Contains ("it")) 
			{
				LanguageManager.Instance.ChangeLanguage ("it");
			}
			else 
			{
				LanguageManager.Instance.ChangeLanguage ("en");
			}
		}
		// Writes at once, so a freshly created PlayerData is on disk after the first launch.
		Save();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
	}

	void OnApplicationQuit()
	{

		if (file != null)
		{
			file.Close();
		}
	}

	/// <summary>
	/// Save this instance.
	/// </summary>
	public static void Save()
	{
		// A second Save in the same frame returns without writing, so changes made after the first
		// call in that frame wait for a later Save.
		if (lastSaveFrame == Time.frameCount) {
			Debug.Log ("Skip save in same frame twice.");
			return;
		}
		lastSaveFrame = Time.frameCount;

		bf = new BinaryFormatter();
		// File.Create replaces any existing save; the whole PlayerData graph, spinnerData
		// included, is written.
		file = File.Create(Application.persistentDataPath + "/" + spinnerSaveFilename);
		bf.Serialize(file, PlayerController.Player.Data);
		file.Close();
		Debug.Log("Game Saved");
	}

	/// <summary>
	/// Load this instance.
	/// </summary>
	public static bool Load()
	{
		// A missing file returns false, and Awake then builds default data.
		if (File.Exists(Application.persistentDataPath + "/" + spinnerSaveFilename))
		{
			try {
				bf = new BinaryFormatter ();
				// The binder throws SerializationException for any type it rejects, and the catch
				// below turns that into false, as with a corrupt file; other exception types are
				// not caught here.
				bf.Binder = new SaveDataBinder ();
				using (FileStream saveFile = File.Open (Application.persistentDataPath + "/" + spinnerSaveFilename, FileMode.Open)) {
					Player.Data = (PlayerData)bf.Deserialize (saveFile);
				}
				return true;
			} catch(SerializationException) {
				return false;
			}
		}
		return false;
	}

	public void resetPlayerData()
	{
		// Copies values from a new PlayerData into the progression fields only: coins, upgrade
		// levels, totalXp and bestScore become 0, multiplicatorLevel 1, sounds true; spinner
		// choice, part counts and language stay.
		Data.insertResetValues(new PlayerData());
		GameController.i.changeGameState(GameState.GAME);
	}

	public void disableSounds()
	{
		// GetComponentsInChildren also returns sources on soundsGroup itself and, by default,
		// skips inactive children.
		AudioSource[] audios = soundsGroup.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource a in audios)
		{
			a.enabled = false;
		}
	}

	public void enableSounds()
	{
		AudioSource[] audios = soundsGroup.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource a in audios)
		{
			a.enabled = true;
		}
	}

	public float getMaxSpeedCurrent()
	{
		// Each level adds 20 to the start speed; the Next getter applies the same rule to level+1.
		return GameData.START_SPEED + (Data.maxSpeedLevel * 20f);
	}

	public float getMaxSpeedNext()
	{
		return GameData.START_SPEED + ((Data.maxSpeedLevel + 1) * 20f);
	}

	public float getMaxSpeedPriceNext()
	{
		// Price grows with the square of the next level: from level 0 it costs 60, from level 2 it
		// costs 9*60 = 540.
		return Mathf.Pow(Data.maxSpeedLevel + 1, 2) * 60f;
	}

	public float getLessFrictionCurrentValue()
	{
		return 5 * Data.frictionLevel;
	}

	public float getLessFrictionNextValue()
	{
		return 5 * (Data.frictionLevel + 1);
	}

	public float getLessFrictionNextPrice()
	{
		// Same shape at 70 per square: from level 1 the next costs 4*70 = 280.
		return Mathf.Pow(Data.frictionLevel + 1, 2) * 70f;
	}

	public float getPlayerLevelCurrentValue(float currentXp = 0)
	{
		// T(L) = (100 + (L-1)*100*L)/2 - 25 is the most XP still counted as level L: 25, 125, 325,
		// 625 for L = 1..4. The loop returns the first L from 2 with T(L) >= totalXp, so 126 XP
		// passes 125 and stops at 325, giving level 3.
		if (Data.totalXp <= 25)
		{
			return 1;
		}
		else if (Data.totalXp <= 125)
		{
			return 2;
		}
		int level = 2;
		while (((100 + (level - 1) * 100 * level) / 2 - 25) < Data.totalXp)
		{
			level++;
		}
		return level;
	}

	public float getPlayerLevelNextXP()
	{
		int level = (int)getPlayerLevelCurrentValue() - 1;
		// With level = L-1 this equals T(L), the XP where the current level ends: level 3 gives
		// 325.
		int XP = (100 + level * 100 * (level + 1)) / 2 - 25;
		Debug.Log("XP For Next Level: " + XP);
		return XP;
	}

	public float getPlayerLevelCurrentXP()
	{
		// Gives T(L-1), where the current level began; level 1 returns 0, level 2 gives 25, level
		// 3 gives 125.
		int level = (int)getPlayerLevelCurrentValue() - 2;
		if (level < 0)
		{
			return 0;
		}
		int XP = (100 + level * 100 * (level + 1)) / 2 - 25;
		Debug.Log("XP For Current Level: " + XP);
		return XP;
	}

	public float getMultiplicatorCurrentValue()
	{
		// Levels 0-2 map to themselves; above that the value doubles per level, so level 3 gives 4
		// and level 4 gives 8.
		if (Data.multiplicatorLevel <= 2)
		{
			return Data.multiplicatorLevel;
		}
		return Mathf.Pow(2, Data.multiplicatorLevel - 1);
	}

	public float getMultiplicatorNextSpins()
	{
		return getMultiplicatorCurrentValue() * GameData.multiplicator_SpinsStartValue;
	}

	/// <summary>
	/// Restricts save game deserialization to known data types.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// An unresolved name is treated the same as a disallowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("Unexpected type in save game: " + typeName);
			}
			return type;
		}

		private static bool IsAllowed(Type type)
		{
			// Arrays are judged by element type, and generic types pass only as List<> with
			// allowed arguments, so List<int[]> passes and a Dictionary fails.
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				if (type.GetGenericTypeDefinition() != typeof(List<>))
				{
					return false;
				}
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!IsAllowed(argument))
					{
						return false;
					}
				}
				return true;
			}
			// Any other type must come from the assembly defining PlayerData, or be a primitive,
			// enum, string, decimal or DateTime.
			return type.Assembly == typeof(PlayerData).Assembly || type.IsPrimitive || type.IsEnum
				|| type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
		}
	}

	/// <summary>
	/// Serialized whole by Save; the field defaults and constructor give the values that a first
	/// launch or a failed load starts with.
	/// </summary>
	[Serializable]
	public class PlayerData
	{
		public int coins;
		public int maxSpeedLevel;
		public int frictionLevel;
		public int multiplicatorLevel = 1;
		public int totalXp;
		public int bestScore;
		public bool sounds;
		public bool createNotification = true;
		public int daysInRow;

		public long startMillis;
		public long lastMillis;

		/// <summary>
		/// Statistic counters.
		/// </summary>
		public int totalSpins;
		public int roundSpins;
		public int reachedMaxSpeed;

		/// <summary>
		/// Spinner parts counts and new part flags.
		/// </summary>
		public int mainPartsCount  = -1;
		public int secondaryPartsCount = -1;
		public int staticPartsCount = -1;
		public int epicPartsCount = -1;
		public bool newMainPart;
		public bool newSecondaryPart;
		public bool newStaticPart;
		public bool newEpicPart;

		/// <summary>
		/// Keep selected spinner data.
		/// </summary>
		public Spinner spinnerData;

		/// <summary>
		/// Language ID for localization system.
		/// </summary>
		public int selectedLangID = -1;

		public PlayerData()
		{
			bestScore = 0;
			sounds = true;
			daysInRow = 0;
			lastMillis = 0;
			spinnerData = new Spinner ();
			// A new save starts with part 1 chosen for each of the three spinner parts.
			spinnerData.mainRotatingPart = 1;
			spinnerData.secondaryRotatingPart = 1;
			spinnerData.staticPart = 1;
		}

		/// <summary>
		/// Insert reset values from the given data.
		/// </summary>
		public void insertResetValues(PlayerData pd)
		{
			coins = pd.coins;
			maxSpeedLevel = pd.maxSpeedLevel;
			frictionLevel = pd.frictionLevel;
			multiplicatorLevel = pd.multiplicatorLevel;
			totalXp = pd.totalXp;
			bestScore = pd.bestScore;
			sounds = pd.sounds;
		}
	}
}
