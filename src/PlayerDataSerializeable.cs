using System.Collections.Generic;

/// <summary>
/// The saved player data. PlayerDataController writes it as JSON through PlayerPrefs.
/// </summary>
[System.Serializable]
public class PlayerDataSerializeable {
	public int PlayerGold;
	public int PlayerCash;
	public int Rank;
	public int xpoints;
	public int LastUnlockedLevel = 1;
	public int currentSelectLevel = 1;
	public bool isNotFirstTime;
	public bool isRateUSDone;
	public int MissionCompleteCount;
	public int CurrentMode;
	public int CurrentSelectedVehicle = 1;
	public int CurrentEnvironment = 1;
	public List<PlayerCar> CarsList = new List<PlayerCar>();
	public List<PlayerEnvironment> envioronmentList = new List<PlayerEnvironment>();
}
