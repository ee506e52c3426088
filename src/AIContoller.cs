using UnityEngine;

/// <summary>
/// Scene singleton pointing at the player.
/// </summary>
public class AIContoller : MonoBehaviour {
	public static AIContoller manager;
	public TPSA_PlayerController playerContoller;

	void Awake () {
		manager = this;
	}
}
