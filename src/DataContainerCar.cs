using UnityEngine;
/// <summary>
/// Default data of one car, as PlayerEnvironmentDefaultData is for an environment.
/// </summary>
public class DataContainerCar : MonoBehaviour {
	public int ID;
	public int UnlockPrice;
	public bool isLocked;
}
