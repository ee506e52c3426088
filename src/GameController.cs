using UnityEngine;

/// <summary>
/// Scene singleton holding the open-world mission state: the activator that was entered, the running
/// mission and its current checkpoint.
/// </summary>
public class GameController : MonoBehaviour {
	public static GameController Instance;
	public GameObject activatedMissionHandler;
	public MissionManager missionManager;
	public GameObject currentMissionTask;

	void Awake () {
		Instance = this;
	}
}
