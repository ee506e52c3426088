/*
 * Runs an ordered list of checkpoints for one mission. Enabling it hides every child of tasks,
 * registers itself with GameController, makes checkPoints[0] the current task and opens it. Each
 * OpenMission call activates checkPoints[currentPoint], copies its type into currentType and
 * advances the index. Once the list is used up, the call schedules the open-world win after 2.5
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public enum MisisonType
    {
        Pistol,
        Rifle,
        PointToGo,
        GetACar,
        GoToFriend,
        KillEnemies,
        PickBriefcase,
        PlantBomb,
        Shotgun,
        Sniper,
        Grenade,
        Ak47,
        HostageEnemies,
        CheckpointCollection,
        RPG,
        PickupOnCar,
        NoTask,
        ChaseCar,
        DestroyHeli,
    }
    public MisisonType currentType;
    public int noOfGangsters;
    public int missionTime;
    public GameObject tasks;
    public List<MissionCheckPoint> checkPoints;

    /// <summary>
    /// The index of the next checkpoint to open, not the active one: after checkPoints[0] opens it
    /// is 1.
    /// </summary>
    [HideInInspector]
    public int currentPoint;
    // Use this for initialization
    void OnEnable()
    {
        MConstants.isPlayerWin = false;
        for (int i = 0; i < tasks.transform.childCount; i++)
        {
            tasks.transform.GetChild(i).gameObject.SetActive(false);

        }
        GameController.Instance.missionManager = this;
        GameController.Instance.currentMissionTask = checkPoints[0].gameObject;
        OpenMission();

        // Open-world missions 8 and 15 start with a preset weapon index, and the weapon button
        // sprite is updated to match.
        if (MConstants.CurrentOpenWorldMission == 8)
        {
            RCC_Demo.instance.playerMain.GetComponent<TPSA_WeaponController>().SelectWeaponByIndex(4);
            SetGunSprite();
        }
        else if (MConstants.CurrentOpenWorldMission == 15)
        {
            RCC_Demo.instance.playerMain.GetComponent<TPSA_WeaponController>().SelectWeaponByIndex(5);
            SetGunSprite();
        }
    }

	public void OpenMission ()
    {
		// Example: with 4 checkpoints the fifth call finds currentPoint 4 and schedules YouWin
		// instead.
		if(currentPoint >= checkPoints.Count)
        {
            Invoke("YouWin", 2.5f);
            return;
        }
        checkPoints[currentPoint].gameObject.SetActive(true);
        currentType = checkPoints[currentPoint].type;
        currentPoint++;
	}
    void YouWin()
    {
        HudMenuManager.instance.OpenWorldGameWin();
    }
    void SetGunSprite()
    {
        if (AIContoller.manager.playerContoller.PWController.CurrentSelectedWeapon == null)
        {
            // With no weapon selected the last sprite is used; otherwise the sprite at the current
            // weapon index, so weaponsSprite must follow weapon order.
            PlayerUIController.Instance.WeaponButton.sprite = PlayerUIController.Instance.weaponsSprite[PlayerUIController.Instance.weaponsSprite.Length - 1];
        }
        else
        {
            PlayerUIController.Instance.WeaponButton.sprite = PlayerUIController.Instance.weaponsSprite[AIContoller.manager.playerContoller.PWController.GetCurrentWeaponIndex()];
        }
    }
}
