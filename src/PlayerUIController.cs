/*
 * Turns on-screen button and slider input into state changes on the player controller reached
 * through AIContoller.manager.playerContoller. When a tutorial is running, it also hides the
 * current tutorial step once the matching control is used. Awake stores the component in the
 * static Instance, hooks the zoom slider's change listener and hides that slider. The weapon
 * button's sprite follows the selected weapon, with the array's last sprite standing in when no
 * weapon is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIController : MonoBehaviour {

	public GameObject AimButton;
	public GameObject ZoomButton;
	public GameObject Crouch;
	public GameObject Jump;
	public GameObject Run;
	public GameObject scope;
	public Image WeaponButton;
	public Sprite[] weaponsSprite;
	/// <summary>
	/// Set in Awake, so whichever controller wakes last replaces any earlier one.
	/// </summary>
	public static PlayerUIController Instance;
	public Slider mainSlider;
	/// <summary>
	/// Last value copied from mainSlider by ValueChangeCheck.
	/// </summary>
	public float SliderValue;

	/// <summary>
	/// Both flags only ever become true here, so each tutorial step reacts once per controller
	/// lifetime.
	/// </summary>
	private bool isTutorialDone;
	private bool isWeaponTutorialDone;

	void Awake () {
		Instance = this;
		mainSlider.onValueChanged.AddListener(delegate {
			ValueChangeCheck();
		});
		mainSlider.gameObject.SetActive(false);
	
	}
	public void ValueChangeCheck() {
		SliderValue = mainSlider.value;
		// The null check lets this run with no tutorial. Only the first change during
		// ZOOM_CONTROL1 schedules the hide; later changes just update SliderValue.
		if(TutorialManager.instance && TutorialManager.instance.currentTutorialState == TutorialManager.TUTORIAL_STATE.ZOOM_CONTROL1  && !isTutorialDone){
			isTutorialDone = true;
			// Invoke looks the method up by name, so renaming HideFireTutorial stops the hide
			// without a compile error.
			Invoke("HideFireTutorial",0.5f);
		}
	}

	private void HideFireTutorial(){
		TutorialManager.instance.HideTutorial ();
	}


	public void SetAimMode()
	{
		// Turning aim off also hides the zoom slider, but turning it on does not show the slider.
		AIContoller.manager.playerContoller.isAimPRessed = !AIContoller.manager.playerContoller.isAimPRessed;
		if(!AIContoller.manager.playerContoller.isAimPRessed){
			mainSlider.gameObject.SetActive(false);
		}
		if(TutorialManager.instance && TutorialManager.instance.currentTutorialState == TutorialManager.TUTORIAL_STATE.AIM_CONTROL ){
			TutorialManager.instance.HideTutorial ();
		}
	}

	/// <summary>
	/// Forces aim off and hides the slider whatever the current state, unlike the toggle in
	/// SetAimMode.
	/// </summary>
	public void DisableSetAimMode()
	{
		AIContoller.manager.playerContoller.isAimPRessed = false;
		if(!AIContoller.manager.playerContoller.isAimPRessed){
			mainSlider.gameObject.SetActive(false);
		}
	}

	public void ShootUp()
	{
		// ShootDown and ShootUp act as press and release, so firing stays enabled only while the
		// button is held.
		AIContoller.manager.playerContoller.isShootEnabled = false;
	}
	public void ShootDown()
	{
		AIContoller.manager.playerContoller.isShootEnabled = true;
	}

	public void ChangeWeapon()
	{
		// In the tutorial's weapon step (level 1, LEVEL mode) only the first press selects weapon 1
		// and ends the step 0.2 s later; presses in between change nothing.
		if(MConstants.CurrentLevelNumber == 1 && MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL
			&& TutorialManager.instance && TutorialManager.instance.currentTutorialState == TutorialManager.TUTORIAL_STATE.CHANGE_WEAPON){

				if(!isWeaponTutorialDone){
					isWeaponTutorialDone = true;
					AIContoller.manager.playerContoller.PWController.SelectWeaponByIndex(1);

					if(AIContoller.manager.playerContoller.PWController.CurrentSelectedWeapon == null)
					{
						WeaponButton.sprite = weaponsSprite [weaponsSprite.Length - 1];
					}
					else
					{
						// The weapon index goes straight into weaponsSprite, so the array needs an
						// entry for each index the weapon controller can return.
						WeaponButton.sprite = weaponsSprite [AIContoller.manager.playerContoller.PWController.GetCurrentWeaponIndex()];
					}
					Invoke("HideWeaponTutorial",0.2f);
				}

		}else {
			// Outside the tutorial step, each press moves to the next weapon.
			AIContoller.manager.playerContoller.PWController.SelectNextWeapon ();

			if(AIContoller.manager.playerContoller.PWController.CurrentSelectedWeapon == null)
			{
				WeaponButton.sprite = weaponsSprite [weaponsSprite.Length - 1];
			}
			else
			{
				WeaponButton.sprite = weaponsSprite [AIContoller.manager.playerContoller.PWController.GetCurrentWeaponIndex()];
			}
		}
	}

	private void HideWeaponTutorial(){
		TutorialManager.instance.HideTutorial ();
	}


	/// <summary>
	/// Shows the same last sprite that is used when no weapon is selected.
	/// </summary>
	public void setDefaultIcon()
	{
		WeaponButton.sprite = weaponsSprite [weaponsSprite.Length - 1];
	}

	public void ToggleFlyMode(){
		AIContoller.manager.playerContoller.ToggleFlying ();
	}

	public void ToggleCrouch(){
		AIContoller.manager.playerContoller.ToggleCrouched ();
	}

	public void ToggleScope(){
		// The ZOOM_CONTROL step is hidden before the scope toggles.
		if(TutorialManager.instance && TutorialManager.instance.currentTutorialState == TutorialManager.TUTORIAL_STATE.ZOOM_CONTROL ){
			TutorialManager.instance.HideTutorial ();
		
		}
		// Sets isAimPRessed and IsAimed to the same value before ToggleScope runs. For example, if
		// both are false, they both become true.
		if (!AIContoller.manager.playerContoller.isAimPRessed) {
			AIContoller.manager.playerContoller.isAimPRessed = true;
			AIContoller.manager.playerContoller.IsAimed = true;
		} else {
			AIContoller.manager.playerContoller.isAimPRessed = false;
			AIContoller.manager.playerContoller.IsAimed = false;
		}
		AIContoller.manager.playerContoller.ToggleScope ();
	}

	/// <summary>
	/// Jump, run and crouch buttons are hidden while flying and shown otherwise.
	/// </summary>
	public void FlyingControlls(bool isFlying){
		Jump.SetActive (!isFlying);
		Run.SetActive (!isFlying);
		Crouch.SetActive (!isFlying);
	}

}
