/*
 * Runs the end-of-round screen. When the object is enabled, it picks between a short advert
 * placeholder and the menu and shows the win or lose image. It then rolls cash, gold and
 * experience rewards and credits them to the saved player data. On a win at the unlock frontier,
 * it also unlocks the next level. Button handlers reload play through Retry, advance the level
 * through NextLevel or skipLevelYesClick, or return to the menu scene. Shared state lives in
 * static MConstants fields and singletons such as PlayerDataController and Timerscript, so
 * isPlayerWin, the mode and the level must be set before the menu is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverMenuManager : MonoBehaviour {

	[HideInInspector]
	public GameObject SkipUI;
	public GameObject RateUsUI;
	public RCC_DashboardInputs currentCarController;
	public GameObject winImage;
	public GameObject loseImage;
	public GameObject missionClearedUI;

	public Text goldReward, cashReawrd;


	public EasyTween gameOverTween;
	public GameObject GameOverMenu;
	public GameObject ViewAdvertisment;
	public RCC_MobileButtons rcMobileButton;
	public GameObject timeToDeactivate;
	public GameObject levelUpMenu;

	private int index;
	string winOrLose = string.Empty;

	/// <summary>
	/// Runs on every enable, so each activation rolls, credits and saves a fresh set of rewards.
	/// </summary>
	void OnEnable()
	{
		HudMenuManager.instance.LapCompleteRemove ();
		// When a gameplay advert is ready, the ViewAdvertisment panel stands in for the menu for
		// one second, after which ShowAd swaps the two and plays the advert.
		if (AdsManager.instance != null && AdsManager.instance.isGamePlayAdReadyToShow ()) {
			ViewAdvertisment.SetActive (true);
			GameOverMenu.SetActive (false);
			Invoke ("ShowAd", 1);
		} else {
			GameOverMenu.SetActive (true);
			ViewAdvertisment.SetActive (false);
		}

		// Unity's integer Random.Range excludes its upper bound, so cash is 500 to 999, gold 100
		// to 149 and experience 200 to 299; a level-mode loss later lowers gold to 40 to 59.
		int cash = Random.Range (500, 1000);
		int gold = Random.Range (100, 150);
		int xpoints = Random.Range(200,300);
		if (MConstants.isPlayerWin) {
			if (MConstants.CurrentGameMode != MConstants.GAME_MODES.LEVEL) {
				
			} else {
				gold = Random.Range (100, 150);
				// Resets the shared timer flag so the next round's fail-text check starts cleared.
				Timerscript.instance.timeIsOver = false;
				loseImage.SetActive (false);
				winImage.SetActive (true);
				winOrLose = "Won";

				if (UnityAnalyticsScript.instance) {
					UnityAnalyticsScript.instance.AddUnityEvent ("level_complete", new Dictionary<string,object>(){{"level_index",string.Empty+MConstants.CurrentLevelNumber},{"WinOrLoose",string.Empty+winOrLose}});
				}
			}
		} else {
			if (MConstants.CurrentGameMode != MConstants.GAME_MODES.LEVEL) {
				
			} 
			else
			{
				loseImage.SetActive(true);
				winImage.SetActive(false);
				if(Timerscript.instance != null)
				{
					// The timer flag picks the fail text: set means the clock ran out, otherwise
					// the player is reported dead; the flag is then cleared.
					if (Timerscript.instance.timeIsOver) {
						HudMenuManager.instance.LevelfailText.text = "TIME IS OVER";
					} else {
						HudMenuManager.instance.LevelfailText.text = "YOU DIED";	
					}
					Timerscript.instance.timeIsOver = false;
				}
				winOrLose = "lost";

				if (UnityAnalyticsScript.instance) {
					UnityAnalyticsScript.instance.AddUnityEvent ("level_fail", new Dictionary<string,object>(){{"level_index",string.Empty+MConstants.CurrentLevelNumber},{"WinOrLoose",winOrLose}});
				}
				gold = Random.Range (40, 60);

				gameOverTween.playAnimation();
			}
		}

		// Reward texts are written before the player-data check, so they show even without a
		// PlayerDataController, in which case nothing is credited or saved.
		goldReward.text = gold.ToString ();
		cashReawrd.text = cash.ToString ();

		if (PlayerDataController.Instance == null) {
			return;
		}

		// The next level unlocks only on a win outside survival mode when the level just played is
		// the last unlocked one; replaying an earlier level still pays rewards. Example:
		// LastUnlockedLevel 4, level 4 won, so both counters become 5.
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL ||
			MConstants.CurrentLevelNumber != PlayerDataController.Instance.playerData.LastUnlockedLevel
			|| MConstants.isPlayerWin == false) {
			
		} else {
			PlayerDataController.Instance.playerData.LastUnlockedLevel++;
			PlayerDataController.Instance.playerData.currentSelectLevel++;
			if(RateUsUI != null)
			{
				// The rate prompt opens when the new selected level is a multiple of three, e.g.
				// moving from 5 to 6, and rating isn't recorded as done.
				if(PlayerDataController.Instance.playerData.isRateUSDone != true && PlayerDataController.Instance.playerData.currentSelectLevel%3 == 0)
				{
					RateUsUI.SetActive(true);
				}	
			}
		}
		PlayerDataController.Instance.playerData.PlayerGold += gold;
		PlayerDataController.Instance.playerData.PlayerCash += cash;
		PlayerDataController.Instance.playerData.xpoints +=xpoints;
		// Compared after crediting: at Rank 2 the level-up menu opens once xpoints exceeds 1000,
		// e.g. 950 + 250 = 1200; Rank itself isn't changed here.
		if(PlayerDataController.Instance.playerData.xpoints >(PlayerDataController.Instance.playerData.Rank*500))
		{
			levelUpMenu.SetActive (true);
		}
		// One save persists the unlock and all three rewards together.
		PlayerDataController.Instance.Save ();
	}

	void ShowAd () {
		ViewAdvertisment.SetActive (false);
		GameOverMenu.SetActive (true);
		if (AdsManager.instance != null) {
			AdsManager.instance.ShowPlacementAd ();
		}
	}

	/// <summary>
	/// Level and survival modes clamp the level to MAX_LEVELS and reload the Env_1 scene;
	/// open-world mode stays in the scene and resets the active mission instead. Both paths end by
	/// restarting the timer, which needs a Timerscript instance.
	/// </summary>
	public void Retry () {
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL || MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL) {
			if (MConstants.CurrentLevelNumber > MConstants.MAX_LEVELS) {
				MConstants.CurrentLevelNumber = MConstants.MAX_LEVELS;
			}
			HudMenuManager.instance.loading.SetActive (true);
			Application.LoadLevel (MConstants.Env_1);
			if (UnityAnalyticsScript.instance) {
				UnityAnalyticsScript.instance.AddUnityEvent ("level_start", new Dictionary<string,object>(){{"level_index",string.Empty+MConstants.CurrentLevelNumber}});
				UnityAnalyticsScript.instance.AddUnityEvent ("GameOverRetry", new Dictionary<string,object> () {
				});
			}
			
		} else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD) {
		Debug.Log("retry clicked");
			if (UnityAnalyticsScript.instance)
				UnityAnalyticsScript.instance.AddUnityEvent ("level_start_m", new Dictionary<string,object>(){{"level_index",string.Empty+PlayerDataController.Instance.playerData.MissionCompleteCount}});
			HudMenuManager.instance.openWorldGameOverMenu.SetActive (false);
			HudMenuManager.instance.gameOverMenu.SetActive (false);
			LevelsManager.instance.timeToActivate.SetActive (false);
			// Resets mission progress to its first point, keeps completed activators hidden, then
			// rearms the active activator's dialogue before hiding it.
			GameController.Instance.missionManager.currentPoint = 0;
			foreach (GameObject items in HudMenuManager.instance.missionActivatorsCompleted) {
				items.SetActive (false);
			}
			GameController.Instance.activatedMissionHandler.GetComponent<MissionActivator> ().writeTextOneTime = false;
			GameController.Instance.activatedMissionHandler.GetComponent<MissionActivator> ().ShowDialouge ();
			GameController.Instance.activatedMissionHandler.gameObject.SetActive (false);
		}
		Timerscript.instance.startTheTimer = true;
	}
	
	/// <summary>
	/// Matches the format key exactly; an unknown key returns "error". Keys without minutes wrap
	/// seconds at 60 and put a colon before the fraction, e.g. 75.25 with "00.00" gives 15:25.
	/// </summary>
	public string FloatToTime(float toConvert, string format)
	{
		switch (format)
		{        
			case "00.0":
				return string.Format("{0:00}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
			case "#0.0":
				return string.Format("{0:#0}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
			case "00.00":
				return string.Format("{0:00}:{1:00}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
			case "00.000":
				return string.Format("{0:00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
			case "#00.000":
				return string.Format("{0:#00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
			case "#0:00":
				return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
			case "#00:00":
				return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
			case "0:00.0":
				// Minutes are the value over 60, seconds wrap at 60 and the fraction comes from
				// the scaled remainder, e.g. 125.5 with "0:00.0" gives 2:05.5.
				return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
			case "#0:00.0":
				return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
			case "0:00.00":
				return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
			case "#0:00.00":
				return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
			case "0:00.000":
				return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
			case "#0:00.000":
				return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
		}
		
		return "error";
	}
	//---skip buttonClick
	public void skipButtonClick()
	{
		SkipUI.SetActive (true);
	}

	public void Continue()
	{
		HudMenuManager.instance.loading.SetActive (true);
		MainMenuManager.isGoToGrage = true;
		// MainMenuManager.isGoToGrage is static, so the value set just before loading UIScene is
		// still there for the menu scene to read.
		Application.LoadLevel ("UIScene");
		if (UnityAnalyticsScript.instance) {
			UnityAnalyticsScript.instance.AddUnityEvent ("GameOverExit", new Dictionary<string,object>() {});
		}
	}

	/// <summary>
	/// Spends 500 gold, unlocks the next level only when the current one is the unlock frontier,
	/// saves, then makes the selected level current and reloads through Retry. Example: level 3
	/// with both counters at 3 makes them 4 and loads level 4.
	/// </summary>
	public void skipLevelYesClick()
	{
			
			SkipUI.SetActive(false);
			PlayerDataController.Instance.playerData.PlayerGold -= 500;
			if(MConstants.CurrentLevelNumber == PlayerDataController.Instance.playerData.LastUnlockedLevel)
			{
				PlayerDataController.Instance.playerData.LastUnlockedLevel++;
				PlayerDataController.Instance.playerData.currentSelectLevel++;
			}
			PlayerDataController.Instance.Save();
			MConstants.CurrentLevelNumber = PlayerDataController.Instance.playerData.currentSelectLevel;
			Retry();
	}
	public void skipLevelNoClick()
	{
		SkipUI.SetActive(false);
	}
	//---ends

	public void NextLevel () {
		// Survival levels cycle after 5 back to 3, so the sequence runs 4, 5, 3, 4, 5 and so on.
		if (MConstants.CurrentGameMode == MConstants.GAME_MODES.SURVIVAL) {
			MConstants.CurrentSurvivalLevelNumber++;
			if (MConstants.CurrentSurvivalLevelNumber > 5) {
				MConstants.CurrentSurvivalLevelNumber = 3;
			}
		} else {
			// The level advances only while behind the unlock frontier; past level 15 the cleared
			// panel opens and no scene is loaded.
			if (MConstants.CurrentLevelNumber < PlayerDataController.Instance.playerData.LastUnlockedLevel) {
				MConstants.CurrentLevelNumber++;
			}
			if (MConstants.CurrentLevelNumber > 15) {
				missionClearedUI.SetActive(true);
				return;
			}
		}
		Retry ();
	}
	public void NextMissionOk()
	{
		HudMenuManager.instance.openWorldGameWinMenu.SetActive (false);
		Timerscript.instance.startTheTimer = true;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Reactivates every mission point held by MissionHandler.
	/// </summary>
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

	public void closeRateUs()
	{
		RateUsUI.SetActive (false);
	}

	public void closeMissionClearedUI()
	{
		missionClearedUI.SetActive (false);
	}

	/// <summary>
	/// Hides the cleared panel before opening MORE_GAMES_URL and logging the event.
	/// </summary>
	public void MoreGames()
	{
		missionClearedUI.SetActive (false);
		Application.OpenURL (MConstants.MORE_GAMES_URL);
		if (UnityAnalyticsScript.instance) {
			UnityAnalyticsScript.instance.AddUnityEvent ("More Games", new Dictionary<string,object>() {});
		}
	}
}
