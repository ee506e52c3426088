/*
 * Acts as an open-world mission trigger. When the player enters its collider, it stops the
 * player's rigidbody, registers itself as the activated mission handler and sets the mission
 * title. The first time only, it shows the start-mission dialog with its message. StartMission
 * hides every mission point, records this mission number, enables the timer for timed missions and
 * asks LevelsManager to check missions. It can also teleport the player and reveal extra objects.
 */
using UnityEngine;
using UnityEngine.UI;
public class MissionActivator : MonoBehaviour {

    public int missionToActivate;
    public string messageToShow;
    public GameObject playerToMove;
    public GameObject player;
    public GameObject[] gameobjectsToOpenIfNeccessary;
    public bool movePlayerPosition;
    public Text MissionInfoText;
    [HideInInspector]
    public bool writeTextOneTime;
    public bool isTimeMission;
    public string missionTitle;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter( Collider other)
    {
        
        // Accepts the tagged collider, or any object whose root has a PlayerScript on itself or on
        // a child.
        if (other.gameObject.CompareTag("PlayerCollider")|| other.transform.root.GetComponent<PlayerScript>() || other.transform.root.GetComponentInChildren<PlayerScript>())
        {
            other.gameObject.transform.root.GetComponent<Rigidbody>().velocity = Vector3.zero;
            GameController.Instance.activatedMissionHandler = gameObject;
            LevelsManager.instance.missionTitleText.text = missionTitle;
            if (!writeTextOneTime)
            {
                ShowDialouge();
                writeTextOneTime = true; 
            }
        }
    }

    void UnFreezePlayer()
    {
        player.GetComponent<Rigidbody>().isKinematic = false;
    }

    public void ShowDialouge() {
        MissionInfoText.text = messageToShow;
        HudMenuManager.instance.wantToStartMissionDial.SetActive(true);
    }

    public void StartMission()
    {
        for (int a = 0; a < MissionHandler.instance.missionPoints.Length; a++) {
           MissionHandler.instance.missionPoints[a].SetActive(false);
        }
        MConstants.CurrentOpenWorldMission = missionToActivate;
        // Reads the flag from whichever activator last registered itself, which may not be this
        // one.
        if (GameController.Instance.activatedMissionHandler.GetComponent<MissionActivator>().isTimeMission)
        {
            LevelsManager.instance.timer.GetComponent<Timerscript>().enabled = true;
        }
        LevelsManager.instance.MissionCheck();
        if (movePlayerPosition)
        {
            // Kinematic during the move so physics does not fight the new position. UnFreezePlayer
            // restores it two seconds later.
            player.GetComponent<Rigidbody>().isKinematic = true;
            player.transform.position = playerToMove.transform.position;
            Invoke("UnFreezePlayer", 2.0f);
        }
        if (gameobjectsToOpenIfNeccessary != null)
        {
            for (int a = 0; a < gameobjectsToOpenIfNeccessary.Length; a++)
            {
                gameobjectsToOpenIfNeccessary[a].SetActive(true);
            }
        }
    }

}
