using UnityEngine;

/// <summary>
/// Serializable so Unity can store and edit these fields on whatever component holds them.
/// </summary>
[System.Serializable]
public class PlayerCar {
	public int ID;// Id of any vehicle
	public int UnlockPrice;//Amount required to unlock the vehicle
	public int UpgradePrice;// Price required to upgrade that particular vehicle
	public int UpgradeLevel;
	public float Speed;// speed of vehicle
	public float Acceleration;// Accleration of vehicle
	public float Control; //Control over vehicle
	public float N2O; // N2O power of vehicle
	public bool isLocked;
	public bool isFullyUpgraded;// whether its fully upgraded or not
}
