/*
 * Drives one level-select button. On enable it reads the shared player data, labels the button
 * with its level number and picks one of three looks. Unlocked levels are clickable and marked if
 * currently selected. The next level is clickable with a free-unlock badge only when an ad can
 * unlock it. Anything further is locked and disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUIController : MonoBehaviour {
    public GameObject currentImage;
    public GameObject freeLockedImage;
    public GameObject lockImage;
    public Button levelButton;
    public Text levelNoText;
    public int levelID = 1;
    PlayerDataSerializeable playerData;

    void OnEnable() {
        playerData = PlayerDataController.Instance.playerData;
        levelNoText.text = levelID.ToString();
        RefreshState();
    }

    public void RefreshState() {
        // Example: with LastUnlockedLevel 3, levels 1–3 are open, level 4 may show the ad badge,
        // and level 5 onward is locked.
        if (levelID <= playerData.LastUnlockedLevel) {
            freeLockedImage.SetActive(false);
            lockImage.SetActive(false);
            if (levelID == playerData.currentSelectLevel) {
                currentImage.SetActive(true);
            } else {
                currentImage.SetActive(false);
            }
            levelButton.enabled = true;
        } else if (levelID == playerData.LastUnlockedLevel + 1 && AdsManager.instance.isAdReadyToUnlockLevel()) {
            freeLockedImage.SetActive(true);
            lockImage.SetActive(false);
            currentImage.SetActive(false);
            levelButton.enabled = true;
        }
        else {
            freeLockedImage.SetActive(false);
            lockImage.SetActive(true);
            currentImage.SetActive(false);
            levelButton.enabled = false;
        }
    }

}
