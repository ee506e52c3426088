using UnityEngine;

/// <summary>
/// Marks a car the player can drive.
/// </summary>
public class CarComponents : MonoBehaviour {
}
