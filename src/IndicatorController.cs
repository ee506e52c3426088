/*
 * Hides this object at start when saved player data has CurrentMode 1.
 */
using UnityEngine;

public class IndicatorController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(PlayerDataController.Instance != null)
		{
			if(PlayerDataController.Instance.playerData.CurrentMode == 1)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
