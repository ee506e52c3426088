using UnityEngine;

/// <summary>
/// The menu scene's manager. showSubMenu opens the popup of that name. Each load of the menu counts a
/// menu visit (AdsManager.menuCount), which the menu ad reads.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	public static MainMenuManager Instance;
	public static bool isMainMenu;
	public static bool isGoToGrage;
	public GameObject[] subMenus;

	void Awake () {
		Instance = this;
		AdsManager.menuCount++;
	}

	public void showSubMenu (SubMenuNames subMenu) {
		subMenus[(int)subMenu].SetActive (true);
	}
}
