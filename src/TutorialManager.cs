/*
 * Runs a fixed sequence of HUD tutorial steps, only when the level number is at most 1 and the
 * game mode is neither CAR_TOUNAMENT nor OPENWORLD. Start shows the skip button and the first
 * step. After that, each HideTutorial call closes the current step and opens the next; it is
 * triggered by a camera-drag timer in FixedUpdate or by 3-second Invoke timers, and it is public.
 * Each step shows one text object and hides its own list of other objects, and closing the step
 * reverses both. SkipTutorial jumps to DONE from any step.
 */
using UnityEngine;


public class TutorialManager:MonoBehaviour{

	
	/// <summary>
	/// Member order is not the play order, which is set by the branches of HideTutorial. None of
	/// those branches leads into AIM_CONTROL, ZOOM_CONTROL or BULLET_TUTORIAL, so those steps run
	/// only if the public state field is set to them directly.
	/// </summary>
	public enum TUTORIAL_STATE{
		CHANGE_WEAPON,
		CAMERA_TUTORIAL,
		AIM_CONTROL,
		ZOOM_CONTROL,
		ZOOM_CONTROL1,
		FIRE_TUTORIAL,
		HEALTH_TUTORIAL,
		MAP_TUTORIAL,
		BULLET_TUTORIAL,
		JOYSTIC_TUTORIAL,
		RIDE_TUTORIAL,
		DONE
	};

	/// <summary>
	/// Starts at CHANGE_WEAPON, the first member, unless it is changed in the inspector;
	/// ShowTutorial starts the sequence only from that state.
	/// </summary>
	public TUTORIAL_STATE currentTutorialState;

	/// <summary>
	/// Each *BtToH array holds objects hidden while the matching step is shown and reactivated when
	/// it closes; every element is dereferenced, so each must be assigned.
	/// </summary>
	public GameObject[] joysticTutorialBtToH;
	public GameObject[] aimTutorialBtToH;
	public GameObject[] WeaponTutorialBtToH;
	public GameObject[] cameraTutorialBtToH;
	public GameObject[] zoomTutorialBtToH;
	public GameObject[] zoomTutorialBtToH1;
	public GameObject[] FireTutorialBtToH;
	public GameObject[] HealthTutorialBtToH;
	public GameObject[] mapTutorialBtToH;
	public GameObject[] bulletTutorialBtToH;
	public GameObject[] RideTutorialBtToH;
	/// <summary>
	/// Objects that SkipTutorial forces active after hiding every child of this object.
	/// </summary>
	public GameObject[] SkipTutorialBtToH;

	public GameObject joysticTutorialText;
	public GameObject cameraTutorialText;
	public GameObject WeaponTutorialText;
	public GameObject aimTutorialText;
	public GameObject zoomTutorialText;
	public GameObject zoomTutorialText1;
	public GameObject fireTutorialText;
	public GameObject HealthTutorialText;
	public GameObject mapTutorialText;
	public GameObject bulletTutorialText;
	public GameObject rideTutorialText;
	public GameObject minimap;
	public GameObject carTutorial;

	public GameObject skipButton;
	public GameObject rideInCarBtn;

	/// <summary>
	/// Assigned in Awake, so if several managers exist, the last one to wake is the one kept here.
	/// </summary>
	public static TutorialManager instance;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Seconds of fixed steps with horizontal look input, counted only during CAMERA_TUTORIAL.
	/// </summary>
	private float cameraTime = 0;
	// Use this for initialization
	void Start()
    {
		if(MConstants.CurrentLevelNumber > 1 || MConstants.CurrentGameMode == MConstants.GAME_MODES.CAR_TOUNAMENT || MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
        {
			return;
		}
        skipButton.SetActive(true);
        ShowTutorial();
	}
	void FixedUpdate(){

		if(currentTutorialState == TUTORIAL_STATE.CAMERA_TUTORIAL){

			float xMovement = ControlFreak2.CF2Input.GetAxis("Mouse X");

			// Only steps with nonzero Mouse X add time, so the step needs over a second of actual
			// dragging. Inside FixedUpdate, Time.deltaTime is the fixed step, e.g. 0.02 s, so this
			// takes roughly 50 such steps.
			if (xMovement != 0) {
				cameraTime += Time.deltaTime;
			}

			if (cameraTime > 1) {
				HideTutorial ();
			}
		}
	}

	public void ShowTutorial() {
		if (currentTutorialState == TUTORIAL_STATE.CHANGE_WEAPON) {
            minimap.SetActive (false);
            showWeaponTutorial (true);
		}
	}
		
	public void HideTutorial() {
        // Uses the same gate as Start, so in levels without the tutorial, timers or outside calls
        // change nothing, not even the state.
        if (MConstants.CurrentLevelNumber > 1 || MConstants.CurrentGameMode == MConstants.GAME_MODES.CAR_TOUNAMENT || MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
        {
            return;
        }
        // With the default start, the chain runs CHANGE_WEAPON, CAMERA, FIRE, HEALTH, MAP,
        // JOYSTIC, RIDE, DONE. Each branch closes the current step before switching state, and a
        // call at DONE matches no branch and does nothing.
        if (currentTutorialState == TUTORIAL_STATE.CHANGE_WEAPON)
        {
            showWeaponTutorial (false);
            currentTutorialState = TUTORIAL_STATE.CAMERA_TUTORIAL;
            showCameraTutorial(true);

        }
        else if(currentTutorialState == TUTORIAL_STATE.AIM_CONTROL){
			currentTutorialState = TUTORIAL_STATE.CAMERA_TUTORIAL;
			showCameraTutorial (true);
            
        }
        else if(currentTutorialState == TUTORIAL_STATE.CAMERA_TUTORIAL){
			showCameraTutorial (false);
			currentTutorialState = TUTORIAL_STATE.FIRE_TUTORIAL;
			showFireTutorial (true);
		}
        else if (currentTutorialState == TUTORIAL_STATE.ZOOM_CONTROL)
        {
            showZoomTutorial(false);
            currentTutorialState = TUTORIAL_STATE.ZOOM_CONTROL1;
            showZoomTutorial1(true);
        }
        else if (currentTutorialState == TUTORIAL_STATE.ZOOM_CONTROL1)
        {
            showZoomTutorial1(false);
            currentTutorialState = TUTORIAL_STATE.FIRE_TUTORIAL;
            showFireTutorial(true);
        }
        else if(currentTutorialState == TUTORIAL_STATE.FIRE_TUTORIAL){
			showFireTutorial (false);
			currentTutorialState = TUTORIAL_STATE.HEALTH_TUTORIAL;
			showHealthTutorial (true);
		}
		else if(currentTutorialState == TUTORIAL_STATE.HEALTH_TUTORIAL){
			showHealthTutorial (false);
			// The minimap, hidden by ShowTutorial at the weapon step, comes back for the map step.
			minimap.SetActive (true);
			currentTutorialState = TUTORIAL_STATE.MAP_TUTORIAL;
			showMapTutorial (true);
		}
		else if(currentTutorialState == TUTORIAL_STATE.MAP_TUTORIAL){
			showMapTutorial (false);
			currentTutorialState = TUTORIAL_STATE.JOYSTIC_TUTORIAL;
			joysticTutorial (true);
            RCC_Demo.instance.setTutorialRotation ();

		}
		else if(currentTutorialState == TUTORIAL_STATE.JOYSTIC_TUTORIAL){
			joysticTutorial (false);
			currentTutorialState = TUTORIAL_STATE.RIDE_TUTORIAL;
			showRideTutorial (true);

		}
		else if(currentTutorialState == TUTORIAL_STATE.RIDE_TUTORIAL){
			showRideTutorial (false);

			currentTutorialState = TUTORIAL_STATE.DONE;
			// Ending normally hides the skip button and opens the mission menu, which SkipTutorial
			// also opens.
			skipButton.SetActive (false);
			HudMenuManager.instance.missionMenu.SetActive (true);

		}else if(currentTutorialState == TUTORIAL_STATE.BULLET_TUTORIAL){
			showBulletTutorial (false);
			currentTutorialState = TUTORIAL_STATE.DONE;
		}
	}

	public void SkipTutorial(){
		currentTutorialState = TUTORIAL_STATE.DONE;
		// Hides every direct child of this object, then reactivates the skip list, so an object
		// that is both a child and listed ends up active.
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			gameObject.transform.GetChild (i).gameObject.SetActive (false);
		}
		for (int i = 0; i < SkipTutorialBtToH.Length; i++) {
			SkipTutorialBtToH [i].gameObject.SetActive (true);
		}
		AIContoller.manager.playerContoller.ToggleScope();

        if (AIContoller.manager.playerContoller.isAimPRessed)
        {
            AIContoller.manager.playerContoller.isAimPRessed = false;
            AIContoller.manager.playerContoller.IsAimed = false;
        }
		HudMenuManager.instance.missionMenu.SetActive (true);
	}

	/// <summary>
	/// Like the other show helpers, true hides the step's listed objects and shows its text, and
	/// false does the reverse; carTutorial is optional and skipped when unassigned.
	/// </summary>
	private void joysticTutorial(bool isActive){
		for (int i = 0; i < joysticTutorialBtToH.Length; i++) {
			joysticTutorialBtToH [i].SetActive (!isActive);
		}
		joysticTutorialText.SetActive (isActive);

        if (carTutorial!=null)
        {
            carTutorial.SetActive (isActive);
        }
	}

	private void showCameraTutorial(bool isActive){
		for (int i = 0; i < cameraTutorialBtToH.Length; i++) {
			cameraTutorialBtToH [i].SetActive (!isActive);
		}
		cameraTutorialText.SetActive (isActive);
	}

	private void showWeaponTutorial(bool isActive){
		for (int i = 0; i < WeaponTutorialBtToH.Length; i++) {
			WeaponTutorialBtToH [i].SetActive (!isActive);
		}
		WeaponTutorialText.SetActive (isActive);
	}

	private void showAimTutorial(bool isActive){
		for (int i = 0; i < aimTutorialBtToH.Length; i++) {
			aimTutorialBtToH [i].SetActive (!isActive);
		}
		aimTutorialText.SetActive (isActive);
	}

	private void showZoomTutorial(bool isActive){
        for (int i = 0; i < zoomTutorialBtToH.Length; i++) {
			    zoomTutorialBtToH [i].SetActive (!isActive);
		}
		zoomTutorialText.SetActive (isActive);
	}
    private void showZoomTutorial1(bool isActive)
    {
        for (int i = 0; i < zoomTutorialBtToH1.Length; i++)
        {
            zoomTutorialBtToH1[i].SetActive(!isActive);
        }
        zoomTutorialText1.SetActive(isActive);
    }


    private void showFireTutorial(bool isActive){
		for (int i = 0; i < FireTutorialBtToH.Length; i++) {
			FireTutorialBtToH [i].SetActive (!isActive);
		}
		fireTutorialText.SetActive (isActive);
	}

	private void showHealthTutorial(bool isActive){
		for (int i = 0; i < HealthTutorialBtToH.Length; i++) {
			HealthTutorialBtToH [i].SetActive (!isActive);
		}
		HealthTutorialText.SetActive (isActive);
		// Health, map and bullet steps close themselves: HideTutorial is invoked by name 3 s after
		// they open, so renaming that method stops them from advancing.
		if (isActive) {
			Invoke ("HideTutorial", 3);
		}
	}

	private void showMapTutorial(bool isActive){
		for (int i = 0; i < mapTutorialBtToH.Length; i++) {
			mapTutorialBtToH [i].SetActive (!isActive);
		}
		mapTutorialText.SetActive (isActive);
		if (isActive) {
			Invoke ("HideTutorial", 3);
		}
	}

	private void showBulletTutorial(bool isActive){
		for (int i = 0; i < bulletTutorialBtToH.Length; i++) {
			bulletTutorialBtToH [i].SetActive (!isActive);
		}
		bulletTutorialText.SetActive (isActive);
		if (isActive) {
			Invoke ("HideTutorial", 3);
		}
	}

	private void showRideTutorial(bool isActive){
		for (int i = 0; i < RideTutorialBtToH.Length; i++) {
			RideTutorialBtToH [i].SetActive (!isActive);
		}
		rideTutorialText.SetActive (isActive);
	}

}
