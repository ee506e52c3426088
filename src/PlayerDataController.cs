using UnityEngine;

/// <summary>
/// Keeps the player data for the whole session. The first instance survives scene loads; later ones
/// remove themselves. Data is read from PlayerPrefs, or built from the PlayerData defaults.
/// </summary>
public class PlayerDataController : MonoBehaviour {
	public static PlayerDataController Instance;
	public PlayerDataSerializeable playerData;
	const string SAVE_KEY = "PlayerData";

	void Awake () {
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);
		if (PlayerPrefs.HasKey (SAVE_KEY)) {
			playerData = JsonUtility.FromJson<PlayerDataSerializeable> (PlayerPrefs.GetString (SAVE_KEY));
		} else {
			LoadDefaults ();
		}
	}

	void LoadDefaults () {
		PlayerData defaults = GetComponent<PlayerData> ();
		playerData = new PlayerDataSerializeable ();
		playerData.PlayerGold = defaults.PlayerGold;
		playerData.PlayerCash = defaults.PlayerCash;
		playerData.Rank = defaults.CurrentPlayerLevel;
		playerData.CurrentMode = defaults.CurrentMode;
		foreach (DataContainerCar car in defaults.CarsList) {
			playerData.CarsList.Add (new PlayerCar { ID = car.ID, UnlockPrice = car.UnlockPrice, isLocked = car.isLocked });
		}
		foreach (PlayerEnvironmentDefaultData env in defaults.envioronmentList) {
			playerData.envioronmentList.Add (new PlayerEnvironment { ID = env.ID, UnlockPrice = env.UnlockPrice, isLocked = env.isLocked });
		}
	}

	public void Save () {
		PlayerPrefs.SetString (SAVE_KEY, JsonUtility.ToJson (playerData));
		PlayerPrefs.Save ();
	}
}
