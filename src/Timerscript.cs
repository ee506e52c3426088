using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission countdown. Counts down while enabled and started and shows what is left. At zero it sets
/// timeIsOver and ends the run as a death would in the current mode. Switched off, it gets back the
/// full time the scene gave it, so each timed mission starts from that.
/// </summary>
public class Timerscript : MonoBehaviour {
	public static Timerscript instance;
	public float time;
	public bool timeIsOver;
	public bool startTheTimer = true;
	public Text timerText;
	float startTime;
	float fullTime;
	bool counting;

	void Awake () {
		instance = this;
		fullTime = time;
	}

	void OnEnable () {
		counting = false;
	}

	void OnDisable () {
		time = fullTime;
	}

	void Update () {
		if (!startTheTimer) {
			return;
		}
		// The time given before the countdown begins is what a revive gives back.
		if (!counting) {
			startTime = time;
			counting = true;
		}
		time = Mathf.Max (time - Time.deltaTime, 0);
		timerText.text = Mathf.Floor (time / 60) + ":" + Mathf.Floor (time % 60).ToString ("00");
		if (time <= 0) {
			timeIsOver = true;
			enabled = false;
			if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL) {
				MConstants.isPlayerWin = false;
				HudMenuManager.instance.GameOver ();
			} else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD) {
				HudMenuManager.instance.OpenWorldGameOver ();
			}
		}
	}

	public void ResetTime () {
		time = startTime;
		timeIsOver = false;
		startTheTimer = true;
		// Only a timer that was counting runs again, so a revive on an untimed level starts none.
		enabled = counting;
	}
}
