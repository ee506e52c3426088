using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns on the current mission: the open-world mission numbered CurrentOpenWorldMission, or in LEVEL
/// mode the current level's MissionInfo, which starts at once.
/// </summary>
public class LevelsManager : MonoBehaviour {
	public static LevelsManager instance;
	public Text missionTitleText;
	public GameObject timer;
	public GameObject timeToActivate;
	public List<MissionInfo> missioninfoList;
	public List<MissionInfo> SurvivalmissioninfoList;
	public MissionManager[] OpenWorldMissions;

	void Awake () {
		instance = this;
	}

	void Start () {
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL) {
			MissionCheck ();
		}
	}

	public void MissionCheck () {
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD) {
			// Mission numbers count from 1, as levels do.
			OpenWorldMissions[MConstants.CurrentOpenWorldMission - 1].gameObject.SetActive (true);
		} else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL) {
			MissionInfo info = missioninfoList[MConstants.CurrentLevelNumber - 1];
			info.gameObject.SetActive (true);
			HudMenuManager.instance.SetMissionInfo ();
			if (info.isTimedMission) {
				timer.GetComponent<Timerscript> ().time = info.time;
				timer.GetComponent<Timerscript> ().enabled = true;
			}
		}
	}
}
