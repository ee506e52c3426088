/*
 * Serializable record of an environment's id, unlock price and locked flag.
 */
using UnityEngine;
[System.Serializable]
public class PlayerEnvironment  {
	public int ID;
	public int UnlockPrice;
	public bool isLocked;
}
