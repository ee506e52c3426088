/*
 * Component form of the same three environment fields, set per scene object.
 */
using UnityEngine;
public class PlayerEnvironmentDefaultData : MonoBehaviour {
	public int ID;
	public int UnlockPrice;
	public bool isLocked;
}
