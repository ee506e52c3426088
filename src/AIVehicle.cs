using UnityEngine;

public enum VehicleStatus {
	AI,
	Player
}

/// <summary>
/// A car in the city. vehicleStatus says whether the player drives it.
/// </summary>
public class AIVehicle : MonoBehaviour {
	public VehicleStatus vehicleStatus;
}
