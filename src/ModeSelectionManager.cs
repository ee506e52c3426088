/*
 * On Awake, enables the scene root for the current game mode and sets the banner ad state. In free
 * and open-world modes, if spawnPlayer is set, it also moves the player to a random starting
 * point. Only one of freeMode, levelsMode and openWorldMode is activated, and a mode matching none
 * of the three activates none.
 */
using UnityEngine;

public class ModeSelectionManager : MonoBehaviour
{
    public GameObject freeMode;
    public GameObject openWorldMode;
    public GameObject levelsMode;
    public GameObject player;
    public GameObject[] playerStartingPoints;
    public bool spawnPlayer;
	void Awake ()
    {
        // This is set before the mode checks, so it applies in every mode.
        player.GetComponent<TPSA_PlayerController>().IsAimed = true;
        if (MConstants.CurrentGameMode == MConstants.GAME_MODES.FREE)
        {
            if(AdsManager.instance != null)
            {
                AdsManager.instance.ShowBanner();
            }
            freeMode.SetActive(true);
            // Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1
            // can be picked.
            if(spawnPlayer)
                player.transform.position = playerStartingPoints[Random.Range(0, playerStartingPoints.Length)].transform.position;
        }
        else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL)
        {
            // Level 1 removes the banner and every other level shows it; both calls are skipped
            // when AdsManager.instance is null.
            if (AdsManager.instance != null && MConstants.CurrentLevelNumber == 1)
            {
                AdsManager.instance.RemoveBanner();

            }
            else if (AdsManager.instance != null && MConstants.CurrentLevelNumber != 1)
            {
                AdsManager.instance.ShowBanner();
            }
            levelsMode.SetActive(true);
        }
        else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
        {
            if (AdsManager.instance != null )
            {
                AdsManager.instance.ShowBanner();
            }
            openWorldMode.SetActive(true);
            if(spawnPlayer)
                player.transform.position = playerStartingPoints[Random.Range(0, playerStartingPoints.Length)].transform.position;
        }
    }

	// Update is called once per frame
	void Update ()
    {
		
	}
}
