/*
 * Component holding starting gold and cash (100 each), level 1, mode 1, and car and environment
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData : MonoBehaviour {

	public int PlayerGold= 100;
	public int PlayerCash=100;
	public int CurrentPlayerLevel = 1;
	public int CurrentMode = 1;
	public List<DataContainerCar> CarsList;
	public List<PlayerEnvironmentDefaultData> envioronmentList;
}
