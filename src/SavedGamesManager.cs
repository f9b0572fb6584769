using UnityEngine;
using SavedGames;

/// <summary>
/// Keeps a copy of the saved data in the player's cloud saved game. The first instance signs the
/// player in, syncs once and survives scene loads; later copies destroy themselves. Both copies are compared by
/// Data.TotalNumLevelsCompleted: the one further along wins and the other side is rewritten.
/// </summary>
public class SavedGamesManager : MonoBehaviour
{
	private static SavedGamesManager _instance;
	public static SavedGamesManager Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			CloudSavedGames.SignIn();
			LoadDataAndSaveIfNecessary();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The cloud copy replaces the local data only when it has more levels completed; on a tie the
	/// local data stays, so coins or purchases made since the last call reach the cloud. Either way
	/// the cloud ends up holding the same data as the device. Signed out, nothing happens.
	/// </summary>
	public void LoadDataAndSaveIfNecessary()
	{
		if (!CloudSavedGames.IsSignedIn)
		{
			return;
		}

		string cloudJson = CloudSavedGames.Read();
		if (!string.IsNullOrEmpty(cloudJson))
		{
			// Overwriting a default instance, as Data.LoadData does, lets fields missing from an
			// older copy keep their defaults.
			Data.JsonData cloudData = new Data.JsonData();
			JsonUtility.FromJsonOverwrite(cloudJson, cloudData);
			if (Data.TotalNumLevelsCompleted(cloudData) > Data.TotalNumLevelsCompleted())
			{
				// RewriteData also saves it to PlayerPrefs (through UpdateNumWorlds).
				Data.RewriteData(cloudData);
			}
		}

		CloudSavedGames.Write(JsonUtility.ToJson(Data.GetLocalSavedData()));
	}
}
