using UnityEngine;

/// <summary>
/// The menu scene's manager. showSubMenu opens the popup of that name.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	public static MainMenuManager Instance;
	public static bool isMainMenu;
	public static bool isGoToGrage;
	public GameObject[] subMenus;

	void Awake () {
		Instance = this;
	}

	public void showSubMenu (SubMenuNames subMenu) {
		subMenus[(int)subMenu].SetActive (true);
	}
}
