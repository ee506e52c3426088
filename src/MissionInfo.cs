/*
 * Holds one mission's settings and counts progress toward a win. Each counter method increments
 * PickedPoints, and once the count reaches TotalPickPoints for the matching missionType it ends
 * the mission. In LEVEL mode that sets MConstants.isPlayerWin and calls HudMenuManager.GameOver;
 * in OPENWORLD mode it calls OpenWorldGameWin. All methods share one counter, so calls of any kind
 * add to the same total.
 */
using UnityEngine;

public class MissionInfo : MonoBehaviour
{
    public string missionInfo;
    public string submissionInfo;
    public bool isTimedMission;
    public bool isSurvivalMission;
    public bool isCollectionMission;
    public float time;
    public int TotalPickPoints;
    public int PickedPoints;
    public MISSION_TYPE missionType;
    public GameObject safeZone;
    public GameObject timeToActivate;
    public enum MISSION_TYPE
    {
        COLLECTION_MISSION,
        MEET_MISSION,
        GANGSTER_KILL,
        POLICE_KILL,
        HELICOPTER,
    }
    // Use this for initialization
    void Start () {
        // The timer object is shown only for timed missions and is not hidden here.
        if (isTimedMission)
        {
            timeToActivate.SetActive(true);
        }
    }

    /// <summary>
    /// Example: with TotalPickPoints 3 the third call ends the mission, and any later call also
    /// passes the &gt;= test and triggers the win again.
    /// </summary>
    public void CheckPointCollected()
    {
        PickedPoints++;
        // PickedPoints has already grown even when missionType differs, so a call of the wrong
        // kind still counts.
        if (MissionInfo.MISSION_TYPE.COLLECTION_MISSION == missionType)
        {
            if (PickedPoints >= TotalPickPoints)
            {
                if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL)
                {
                    MConstants.isPlayerWin = true;
                    HudMenuManager.instance.GameOver();
                }

                else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
                {
                    HudMenuManager.instance.OpenWorldGameWin();
                }
            }

        }

    }

    public void MeetUpOccured()
    {
        PickedPoints++;
        if (MissionInfo.MISSION_TYPE.MEET_MISSION == missionType)
        {
            if (PickedPoints >= TotalPickPoints)
            {
                if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL)
                {
                    MConstants.isPlayerWin = true;
                    HudMenuManager.instance.GameOver();
                }

                else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
                {
                    HudMenuManager.instance.OpenWorldGameWin();
                }
            }
        }
    }
    /// <summary>
    /// Serves three types. GANGSTER_KILL and HELICOPTER end the mission at the target; POLICE_KILL
    /// instead opens safeZone and shows the submission text.
    /// </summary>
    public void GangsterKills()
    {
        PickedPoints++;
        if (MissionInfo.MISSION_TYPE.GANGSTER_KILL == missionType)
        {
            if (PickedPoints >= TotalPickPoints)
            {
                if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL)
                {
                    MConstants.isPlayerWin = true;
                    HudMenuManager.instance.GameOver();
                }

                else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
                {
                    HudMenuManager.instance.OpenWorldGameWin();
                }


            }


        }
        else if (MissionInfo.MISSION_TYPE.POLICE_KILL == missionType)
        {
            if (PickedPoints >= TotalPickPoints)
            {
                safeZone.SetActive(true);
                // The level number is 1-based here: level 1 reads missioninfoList[0].
                HudMenuManager.instance.showMessage(LevelsManager.instance.missioninfoList[MConstants.CurrentLevelNumber-1].submissionInfo);


            }
        }
        else if (MissionInfo.MISSION_TYPE.HELICOPTER == missionType)
        {
            if(PickedPoints >= TotalPickPoints)
            {
                if (MConstants.CurrentGameMode == MConstants.GAME_MODES.LEVEL)
                {
                    MConstants.isPlayerWin = true;
                    HudMenuManager.instance.GameOver();
                }

                else if (MConstants.CurrentGameMode == MConstants.GAME_MODES.OPENWORLD)
                {
                    HudMenuManager.instance.OpenWorldGameWin();
                }
            }
        }
    }
}
