/*
 * A persistent singleton that starts a Flurry analytics session and logs game events. Tutorial
 * tracking follows one tutorial at a time: StartTutorialTracking builds a table of numbered step
 * keys, and each NextTutorialStep call logs the next key in number order until all are done.
 * MissionStarted and UnIntentoMas store world, mission, weapon and attempt data. MissionFinished,
 * FarmMissionFinished, PlayerLoses and RateUsEvent then report that data, so MissionStarted should
 * run before them. PurchaseEvent reads the current selection directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Analytics;


public class FlurryManager : MonoBehaviour
{
	#region Singleton
	
	private static FlurryManager _instance;
	public static FlurryManager Instance {
		get { return _instance; }
	}

	#endregion

	#region Variables

	[Header("Flurry Settings")]
	[SerializeField] private string _iosApiKey = string.Empty;
	[SerializeField] private string _androidApiKey = string.Empty;


	/// <summary>
	/// Maps step keys to values for the active tutorial. Each key starts with a two-digit step
	/// number, which NextTutorialStep matches by prefix.
	/// </summary>
	private Dictionary<string, string> TutorialParameters;
	/// <summary>
	/// Empty means no tutorial is being tracked.
	/// </summary>
	private string TutorialEventName = string.Empty;
	/// <summary>
	/// The next step number to record, counted from 1 and reset by StartTutorialTracking.
	/// </summary>
	[HideInInspector] public int tutorialParameterNum = 1;

	/// <summary>
	/// Stays at -1 until MissionStarted runs; RateUsEvent uses this to tell whether any mission has
	/// been played.
	/// </summary>
	private int lastWorldPlayedNum = -1;
	private WorldsManager.MissionType lastMissionPlayedType;
	private int lastMissionPlayedNum = -1;
	/// <summary>
	/// The attempt count for the current mission: MissionStarted resets it to 1 and UnIntentoMas
	/// adds one.
	/// </summary>
	private int intentos = 1;
	private int recommendedWeapon;

	#endregion

	public enum Tutorials
	{
		TutorialPart01, TutorialPart02, TutorialPart03, TutorialPart04, TutorialPart05
	};


	#region Flurry Implementation
	/// <summary>
	/// The first instance becomes the singleton, survives scene loads and starts the session; any
	/// later copy destroys its own GameObject, so only one session is started.
	/// </summary>
	void Awake() //Se ejecuta al empezar todo. Antes del Start();
	{
		// doicn't let to have duplicate instances
		if (_instance == null) {
			_instance = this; //Asigna el Singleton.
			DontDestroyOnLoad(gameObject);
			Initialize ();
		} else {
			Destroy (this.gameObject);
			//Elimina el presente objeto, dejando el que ya se había iniciado en su puesto. Si es el mismo presente objeto dará el mismo resultado (lo cual no es un problema).
		}
	}

	void Initialize()
	{
		// Every logging method below takes the analytics object from MonoSingleton<Flurry> in the
		// same way.
		IAnalytics analy = MonoSingleton<Flurry>.Instance;
		
		analy.SetLogLevel(LogLevel.All);
		analy.StartSession(_iosApiKey, _androidApiKey);
	}




	//Esta función solo existe cuando se está corriendo desde Unity (en Editor);
	//Genera un error cuando 'condition' es falsa, diciendo 'message' y selecciona el contexto 'context'
	//(que debemos tener en cuenta que todos los métodos que lo llamen requerirán de la misma etiqueta)
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void Assert(bool condition, string message, Object context)
	{
		if (condition)
			return;
		Debug.LogError(message, context);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void AssertNotNull(object target, string message, Object context)
	{
	}

	#endregion






	#region Tutorial Tracking

	public void StartTutorialTracking(Tutorials tutorial)
	{
		// A tutorial still open when a new one starts is flushed first, then replaced, and its
		// unfinished steps are dropped.
		if(TutorialEventName != string.Empty)
			SendTutorialTracking ();

		TutorialEventName = tutorial.ToString ();
		tutorialParameterNum = 1;
		// Every step starts as "0"; a completed step holds whatever NextTutorialStep was given,
		// "1" by default.
		string noneS = "0";

		switch (tutorial) {
		case Tutorials.TutorialPart01:
			// Part 1 has ten steps, so its prefixes run up to "10". Parts 2 to 4 have five steps
			// and part 5 has six.
			TutorialParameters = new Dictionary<string, string> () { 
				{ "01.Continue Button", noneS },
				{ "02.Start Button", noneS },
				{ "03.Loading Game Done", noneS },
				{ "04.Start Button In Game", noneS },
				{ "05.Look Around", noneS },
				{ "06.Zoom", noneS },
				{ "07.Breath", noneS },
				{ "08.Only One Bullet Used", noneS },
				{ "09.Target Killed", noneS },
				{ "10.Loading Menu Done", noneS }
			};
			break;
		case Tutorials.TutorialPart02:
			TutorialParameters = new Dictionary<string, string> () { 
				{ "01.Tipo Arma Button", noneS },
				{ "02.Arma Button", noneS },
				{ "03.Purchase Button", noneS },
				{ "04.Are you Sure?", noneS },
				{ "05.Start Button", noneS }
			};
			break;
		case Tutorials.TutorialPart03:
			TutorialParameters = new Dictionary<string, string> () { 
				{ "01.Button Skills", noneS },
				{ "02.Button Plus", noneS },
				{ "03.Are you Sure?", noneS },
				{ "04.Start Button", noneS },
				{ "05.Recommended Weapon", noneS }
			};
			break;
		case Tutorials.TutorialPart04:
			TutorialParameters = new Dictionary<string, string> () { 
				{ "01.Back Button", noneS },
				{ "02.Special Mission Button", noneS },
				{ "03.Start Button", noneS },
				{ "04.Playing Special Mission", noneS },
				{ "05.Recommended Weapon", noneS }
			};
			break;
		case Tutorials.TutorialPart05:
			TutorialParameters = new Dictionary<string, string> () { 
				{ "01.Top Secret Unlocked", noneS },
				{ "02.Back Button", noneS },
				{ "03.Top Secret Mission Button", noneS },
				{ "04.Start Button", noneS },
				{ "05.Recommended Weapon", noneS },
				{ "06.Start Top Secret Button", noneS }
			};
			break;
		}
	}

	/// <summary>
	/// Compares the enum's name with the active event name, so it returns false once that tutorial
	/// has finished.
	/// </summary>
	public bool IsThisTutorialBeeingTracked(Tutorials tutorial)
	{
		return tutorial.ToString() == TutorialEventName;
	}

	public void NextTutorialStep(int done = 1)
	{
		// Converts to a string, so calling with no argument marks the step as "1".
		NextTutorialStep (done.ToString());
	}
	
	public void NextTutorialStep(string done)
	{
		if(TutorialEventName == string.Empty)
			return;

		// Pads to two digits to match the key prefixes: step 3 becomes "03", and step 10 stays
		// "10".
		string next = tutorialParameterNum < 10 ? "0" + tutorialParameterNum : tutorialParameterNum.ToString ();
		string key = string.Empty;

		// Copies the keys into an array in the dictionary's enumeration order, then takes the
		// first key that has the prefix.
		string[] tutorialKeys = new string[TutorialParameters.Count];
		TutorialParameters.Keys.CopyTo (tutorialKeys, 0);

		for(int i=0; i <tutorialKeys.Length; i++)
			if(tutorialKeys[i].StartsWith(next))
			{
				key = tutorialKeys[i];
				break;
			}

		// If no key has the prefix, nothing is logged and the counter does not move, so the call
		// only checks for completion.
		if (key != string.Empty) {
			TutorialParameters [key] = done;
			tutorialParameterNum ++;
			

			IAnalytics analy = MonoSingleton<Flurry>.Instance;
			Dictionary<string, string> stepTrack = new Dictionary<string, string>() { {key, done} };
			// Each step is logged as a separate event named after its key, carrying that single
			// key-value pair.
			analy.LogEvent(key, stepTrack);
		}

		// For example, part 2 has five steps. After the fifth call the counter is 6, which is
		// greater than 5, so the tutorial closes and its name is cleared, and later calls return
		// at the top.
		if (tutorialParameterNum > TutorialParameters.Count) {
			SendTutorialTracking ();
			TutorialEventName = string.Empty;
		}
	}

	void SendTutorialTracking()
	{
	}

	/// <summary>
	/// Flushes an unfinished tutorial when the application quits.
	/// </summary>
	void OnApplicationQuit()
	{
		if(TutorialEventName != string.Empty)
			SendTutorialTracking ();
	}

	#endregion
	#region PlayMission Tracking

	public void MissionStarted(bool recommendedWeapon)
	{
		intentos = 1;

		this.recommendedWeapon = recommendedWeapon?1:0; //int because Flurry doesn't detect bools.
		// Stores the current world and mission so later reports describe the mission started here,
		// even if the selection changes afterwards.
		lastWorldPlayedNum = LevelInfo.ActiveWorldNum;
		lastMissionPlayedType = WorldsManager.selectedMissionType;
		switch(WorldsManager.selectedMissionType)
		{
		case WorldsManager.MissionType.Normal:
			lastMissionPlayedNum = LevelInfo.ActiveLevelNum;
			break;
		case WorldsManager.MissionType.TopSecret:
			lastMissionPlayedNum = LevelInfo.ActiveTopSecretLevelNum;
			break;
		case WorldsManager.MissionType.Farm:
			// Farm missions have no number and are recorded as 0.
			lastMissionPlayedNum = 0;	
			break;
		}
	}

	public void UnIntentoMas()
	{
		intentos ++;
	}
	public void MissionFinished()
	{
		string theEventName = string.Empty;
		// Branches on the current selectedMissionType, not the stored one. Farm logs nothing here;
		// FarmMissionFinished sends its own event.
		switch(WorldsManager.selectedMissionType)
		{
		case WorldsManager.MissionType.Normal:
			theEventName = "Normal Mission Tracking";
			break;
		case WorldsManager.MissionType.TopSecret:
			theEventName = "Top Secret Mission Tracking";
			break;
		case WorldsManager.MissionType.Farm:
			return;
		}

		IAnalytics analy = MonoSingleton<Flurry>.Instance;
		Dictionary<string, string> theData = new Dictionary<string, string> () { 
			{ "N World", lastWorldPlayedNum.ToString() },
			{ "N Mission", lastMissionPlayedNum.ToString() },
			{ "Intentos", intentos.ToString() },
			{ "Recommended Weapon", recommendedWeapon.ToString() }
		};
		analy.LogEvent(theEventName, theData);
	}
	public void FarmMissionFinished(bool victoryBool)
	{
		// Victory is sent as 1 or 0.
		int victoryInt = victoryBool?1:0;

		IAnalytics analy = MonoSingleton<Flurry>.Instance;
		Dictionary<string, string> theData = new Dictionary<string, string> () { 
			{ "N World", lastWorldPlayedNum.ToString() },
			{ "Mission Type", lastMissionPlayedType.ToString() },
			{ "Enemies Distance", SpecialLevelSelection.distance.ToString() },
			{ "Recommended Weapon", recommendedWeapon.ToString() },
			{ "Victory", victoryInt.ToString() }
		};
		analy.LogEvent("Special Mission Tracking", theData);
	}

	public void PurchaseEvent(string itemName, int diamondsBefore, int coinsBefore)
	{
		// The mission number comes from the current selection, not from MissionStarted, and stays
		// 0 for Farm missions.
		int selectedMissionNum = 0;
		if(WorldsManager.selectedMissionType == WorldsManager.MissionType.Normal)
			selectedMissionNum = LevelInfo.ActiveLevelNum;
		if(WorldsManager.selectedMissionType == WorldsManager.MissionType.TopSecret)
			selectedMissionNum = LevelInfo.ActiveTopSecretLevelNum;

		IAnalytics analy = MonoSingleton<Flurry>.Instance;
		Dictionary<string, string> theData = new Dictionary<string, string>() { 
			{ "Item Name", itemName },
			{ "Selected World", LevelInfo.ActiveWorldNum.ToString() },
			{ "Selected Mission Type", WorldsManager.selectedMissionType.ToString() },
			{ "Selected Mission Number", selectedMissionNum.ToString() },
			{ "Diamonds Just Before", diamondsBefore.ToString() },
			{ "Coins Just Before", coinsBefore.ToString() },
			{ "Days Playing", Data.DaysPlaying.ToString() }
		};
		analy.LogEvent("Shop IAP Purchase", theData);
	}

	public void PlayerLoses(int enemiesKilled)
	{
		IAnalytics analy = MonoSingleton<Flurry>.Instance;
		Dictionary<string, string> theData = new Dictionary<string, string>() { 
			{ "World", lastWorldPlayedNum.ToString() },
			{ "Mission Type", lastMissionPlayedType.ToString() },
			{ "Mission Number", lastMissionPlayedNum.ToString() },
			{ "Recommended Weapon", recommendedWeapon.ToString() },
			{ "Enemies Killed", enemiesKilled.ToString() }
		};
		analy.LogEvent("Player Loses", theData);
	}

	public void RateUsEvent(bool yesButtonBool)
	{
		int yesButtonInt = yesButtonBool?1:0;

		IAnalytics analy = MonoSingleton<Flurry>.Instance;
		Dictionary<string, string> theData = new Dictionary<string, string>() { 
			{ "Yes Button", yesButtonInt.ToString() },
			{ "World", lastWorldPlayedNum.ToString() },
			{ "Mission Type", lastWorldPlayedNum >=0 ? lastMissionPlayedType.ToString(): (Data.ShowTopSecretCompleted? WorldsManager.MissionType.TopSecret.ToString() : "?" )},
			{ "Mission Number", lastMissionPlayedNum.ToString() },
			{ "Days Playing", Data.DaysPlaying.ToString() }
		};
		analy.LogEvent("Rate Window", theData);
	}
	#endregion
}
