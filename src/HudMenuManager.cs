/*
 * Owns the in-game HUD and end-of-round flow through a static instance set in Awake. doDamage
 * changes currentHealth; a total below zero leads to GameOver in level and survival modes, or to
 * OpenWorldGameOver in open world. Either path first offers a revive menu when an ad is ready and
 * sets AdsManager.isRevive. Revive then restores health and time, while GameOverByNoRevive shows
 * the menus instead. Open-world endings reopen mission points, close missions and reset shared
 * state through RestoreGameData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HudMenuManager : MonoBehaviour {
	public static HudMenuManager instance;

	[HideInInspector]
	public bool dialogueIsOpen;
	[HideInInspector]
	public float currentHealth = 100f;
	[HideInInspector]
	public List<GameObject> missionActivatorsCompleted = new List<GameObject>();

	//Menus
	public GameObject gameOverMenu;
	public GameObject openWorldGameWinMenu;
	public GameObject openWorldGameOverMenu;
	public GameObject controlsMenus;
	public GameObject wrongWay;
	public GameObject LapCompleteGo;

	//infotexts
	public Text[] lapText;
	public Text[] posText;

	public GameObject BlackCurtain;
	public GameObject loading;

	public Image PlayerHealth;
	public Text[] missionText;
	public Text[] subMissionText;
	public GameObject subMissionMenu;
	public const float MAX_HEALTH = 100f;

	public static float sensitivity;
	public static float Damage = 3f;

	public GameObject missionMenu;
	public GameObject pickProgress;
	public GameObject reviveMenu;
	public GameObject informationPanel;
	public GameObject wantToStartMissionDial;

	public Text MissionfailText;
	public Text LevelfailText;

	void Awake()
	{
		// Other scripts reach the HUD through this static instance.
		instance = this;
		updatePos (1);
		MConstants.isGameOver = false;
		// The shared Damage value is 5 plus 0.75 per level, e.g. level 4 gives 8.
		Damage = 5f;
		Damage += MConstants.CurrentLevelNumber * 0.75f;
	}

	void Start()
	{
		// Level 1 skips the mission menu; other levels open it at start.
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL) {
			if(MConstants.CurrentLevelNumber == 1)
			{
				return;
			}
			missionMenu.SetActive (true);
		}
	}

	public void SetMissionInfo()
	{
		for (int i = 0; i < missionText.Length; i++) {
			if (MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL) {
				// Survival info is indexed by the survival number directly, level info by the
				// 1-based level number minus one, e.g. level 1 reads entry 0.
				missionText[i].text = LevelsManager.instance.SurvivalmissioninfoList[MConstants.CurrentSurvivalLevelNumber].missionInfo;
			} else {
				missionText[i].text = LevelsManager.instance.missioninfoList[MConstants.CurrentLevelNumber - 1].missionInfo;
			}
			missionText[i].gameObject.SetActive(true);
		}
	}
	void hideMissionInfo()
	{
		for (int i = 0; i < missionText.Length; i++) {
			missionText[i].gameObject.SetActive(false);
		}
	}

	public void refreshHealth()
	{
		PlayerHealth.fillAmount = (currentHealth/MAX_HEALTH);
	}

	/// <summary>
	/// Adds the amount, so callers pass a negative value to hurt; only a total below zero ends the
	/// round, exactly 0 does not.
	/// </summary>
	public void doDamage(float damage)
	{
		currentHealth += damage; 
		refreshHealth ();
		if (currentHealth < 0) {
			if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL || MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL) {
				MConstants.isPlayerWin = false;
				instance.GameOver ();
			}
			else if(MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
			{
				instance.OpenWorldGameOver();
			}
		}
	}

	public void GameOver()
	{
		// A loss with a ready ad offers revival first and marks the game over; otherwise
		// isGameOver stops a second call from showing the menu again, which appears one second
		// later.
		if(MConstants.isPlayerWin == false && AdsManager.instance != null && AdsManager.instance.isAdReady()){
			reviveMenu.SetActive(true);
			MConstants.isGameOver = true;
			AdsManager.isRevive = true;
			return;
		}
		if (MConstants.isGameOver == false) {
			MConstants.isGameOver = true;
			instance.showEscapedText ();
		}
	}
	public void DestroyTheEnemiesInOpenWorld () {
		DestroyEnemy[] enemies = (DestroyEnemy[])FindObjectsOfType (typeof(DestroyEnemy));
		foreach (DestroyEnemy en in enemies) {
			en.DestroyMe();
		}
	}

	/// <summary>
	/// Resets the win flag, health and kill count and destroys every DestroyEnemy found;
	/// OpenWorldGameWin calls it too, so isPlayerWin ends false there as well.
	/// </summary>
	void RestoreGameData()
	{
		MConstants.isPlayerWin = false;
		currentHealth = MAX_HEALTH;
		refreshHealth ();
		EnemyScript.gangsterKillCount = 0;
		DestroyTheEnemiesInOpenWorld ();
	}

	public void OpenWorldGameOver()
	{
		if (MConstants.isPlayerWin == false) {
			if(AdsManager.instance != null && AdsManager.instance.isAdReady()){
				reviveMenu.SetActive(true);
				MConstants.isGameOver = true;
				AdsManager.isRevive = true;
				return;
			}
			// The fail text is set from the timer flag before the timer is switched off.
			TimerCheck();
			TimerOff ();
			gameOverMenu.SetActive (true);
			openWorldGameOverMenu.SetActive (true);
			OpenAllMissionPoints ();
			CloseAllMissions ();
			RestoreGameData ();
		}
	}

	public void OpenWorldGameWin()
	{
		MConstants.isPlayerWin = true;
		// Records the finished activator; after mission points reopen, every recorded activator is
		// hidden again.
		missionActivatorsCompleted.Add (GameController.Instance.activatedMissionHandler);
		TimerOff ();
		gameOverMenu.SetActive (true);
		openWorldGameWinMenu.SetActive (true);
		CloseAllMissions ();
		OpenAllMissionPoints ();
		foreach (GameObject items in missionActivatorsCompleted) {
			items.SetActive (false);
		}
		RestoreGameData ();
		if (PlayerDataController.Instance != null && UnityAnalyticsScript.instance) {
			// Analytics receives MissionCompleteCount before it is incremented.
			UnityAnalyticsScript.instance.AddUnityEvent ("level_complete_m", new Dictionary<string,object>(){{"level_index",string.Empty+PlayerDataController.Instance.playerData.MissionCompleteCount}});
		}
		if (PlayerDataController.Instance != null) {
			PlayerDataController.Instance.playerData.MissionCompleteCount++;
		}
	}

	void OpenAllMissionPoints()
	{
		for (int i = 0; i < MissionHandler.instance.missionPoints.Length; i++) {
			MissionHandler.instance.missionPoints[i].SetActive(true);
		}
	}

	void CloseAllMissions()
	{
		for (int i = 0; i < LevelsManager.instance.OpenWorldMissions.Length; i++) {
			LevelsManager.instance.OpenWorldMissions[i].gameObject.SetActive(false);
		}
	}

	public void StartMission()
	{
		if(PlayerDataController.Instance != null && UnityAnalyticsScript.instance){
			UnityAnalyticsScript.instance.AddUnityEvent ("level_start_m", new Dictionary<string,object>(){{"level_index",string.Empty+PlayerDataController.Instance.playerData.MissionCompleteCount}});
		}
		GameController.Instance.activatedMissionHandler.GetComponent<MissionActivator>().StartMission();
		GameController.Instance.activatedMissionHandler.gameObject.SetActive (false);
		wantToStartMissionDial.SetActive (false);
	}
	public void DontStartMission()
	{
		GameController.Instance.activatedMissionHandler.GetComponent<MissionActivator>().writeTextOneTime = false;
		GameController.Instance.activatedMissionHandler.gameObject.SetActive (true);
	}
	public void TimerOff()	{
		LevelsManager.instance.timer.GetComponent<Timerscript>().enabled = false;
		LevelsManager.instance.timeToActivate.SetActive (false);
	}

	private void TimerCheck()
	{
		if(Timerscript.instance != null)
		{
			if (Timerscript.instance.timeIsOver) {
				MissionfailText.text = "TIME IS OVER";
			} else {
				MissionfailText.text = "YOU DIED";	
			}
			Timerscript.instance.timeIsOver = false;
		}
	}

	/// <summary>
	/// After revival is declined, open world shows the game-over menus and resets mission state,
	/// while level and survival modes show the menu directly.
	/// </summary>
	public void GameOverByNoRevive()
	{
		AdsManager.isRevive = false;
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD) {
			gameOverMenu.SetActive (true);
			openWorldGameOverMenu.SetActive (true);
			OpenAllMissionPoints ();
			CloseAllMissions ();
			RestoreGameData ();
			TimerOff ();
		} else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL ||
			MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL) {
			MConstants.isGameOver = true;
			gameOverMenu.SetActive(true);
		}
	}

	void ShowGameOver()
	{
		gameOverMenu.SetActive (true);
		TimerOff();
	}

	public void WrongWay()
	{
		wrongWay.SetActive (true);
	}
	public void RightWay()
	{
		wrongWay.SetActive (false);
	}

	public void LapComplete()
	{
		LapCompleteGo.SetActive (true);
		// The banner hides after two seconds by named Invoke.
		Invoke ("LapCompleteRemove",2);
	}

	public void LapCompleteRemove()
	{
		LapCompleteGo.SetActive (false);
	}

	public void updatePos(int pos)
	{
		for (int i = 0; i < instance.posText.Length ; i++) {
			// Writes the same position to every label, e.g. 3 gives "3/6 Pos".
			instance.posText[i].text = pos + "/6 Pos";
		}
	}

	public void StartGame()
	{
		missionMenu.SetActive (false);
	}

	public void showEscapedText()
	{
		if(MConstants.isPlayerWin)
		{
			Invoke ("ShowGameOver",1f); 
		}else
		{
			Invoke ("ShowGameOver",1f); 
		}
	}
	private void HideText()
	{
		subMissionMenu.SetActive (false);
	}
	public void CloseInfoPanel()
	{
		FindObjectOfType<ObjectiveTextTyper>().textComp.text = string.Empty;
		informationPanel.SetActive (false);
		// For open-world mission 11, closing the panel during a triggered car chase makes the AI
		// car's rigidbody non-kinematic and sets carChaseMissionStart.
		if (MConstants.CurrentOpenWorldMission == 11) {
			if(GameController.Instance.missionManager.currentType == MissionManager.MisisonType.ChaseCar
			   && GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().carChaseTriggered){
				GameObject.FindGameObjectWithTag("AICar").GetComponent<Rigidbody>().isKinematic = false;
				MConstants.carChaseMissionStart = true;
			}
		}
	}
	public void showMessage(string message)
	{
		subMissionMenu.SetActive (true);
		for (int i = 0; i < subMissionText.Length; i++) {
			subMissionText[i].text = message;
		}
		// Each call schedules its own hide, so a second message within five seconds is hidden by
		// the first timer.
		Invoke ("HideText",5);
	}
	//---- revive gameplay functions
	public void Revive(){

		// Undoes the revive-menu state: full health, reset timer, isGameOver cleared and time
		// scale restored to GAME_TIME_SCALE.
		AdsManager.isRevive = false;
		currentHealth = MAX_HEALTH;
		refreshHealth ();
		Timerscript.instance.ResetTime ();
		MConstants.isGameOver = false;
		Time.timeScale = MConstants.GAME_TIME_SCALE;
	}
	//----
}
