using UnityEngine;

/// <summary>
/// The level menu. UnlockLevel opens the next level, saves and refreshes the level buttons.
/// </summary>
public class LevelSelectionMenuManager : MonoBehaviour {
	public static LevelSelectionMenuManager Instance;
	public LevelUIController[] levelButtons;

	void Awake () {
		Instance = this;
	}

	public void UnlockLevel () {
		PlayerDataController.Instance.playerData.LastUnlockedLevel++;
		PlayerDataController.Instance.Save ();
		foreach (LevelUIController levelButton in levelButtons) {
			levelButton.RefreshState ();
		}
	}
}
