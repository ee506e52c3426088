using UnityEngine;

/// <summary>
/// On the player: whether the player sits in a car.
/// </summary>
public class DriveVehicle : MonoBehaviour {
	public bool isInVehicle;
}
