/*
 * Runs one mission step when the player or the player's car enters this trigger. OnTriggerEnter
 * first makes this object GameController.Instance.currentMissionTask, then branches on
 * MissionManager.currentType. In many branches Mission() switches on OpenObjects, sets the
 * information text and deactivates the checkpoint; in others missionManager.OpenMission()
 * activates the next checkpoint in the manager's list. The type checks are separate ifs, so one
 * entry can run several branches. For PickupOnCar the car is made kinematic, and UnFreezeVehicle
 * releases it three seconds later through the playerCar field set on entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCheckPoint : MonoBehaviour
{
    /// <summary>
    /// MissionManager.OpenMission copies this into currentType when it activates the checkpoint,
    /// and OnTriggerEnter branches on that manager value.
    /// </summary>
    public MissionManager.MisisonType type;
    /// <summary>
    /// OnTriggerEnter treats a null array as the signal to deactivate the checkpoint directly
    /// instead of calling Mission().
    /// </summary>
    public GameObject[] OpenObjects;
    public string message;
    public string messageAfterTrigger;
    public Text informationText;
    public bool isLastMissionPoint;
    /// <summary>
    /// When set, Mission() hides OpenObjects[0] right after enabling it, and OnTriggerEnter skips
    /// the objective text typer.
    /// </summary>
    public bool NoInformationText;
    public bool isBombPlantMission;
    public bool isStoryCameraTask;
    /// <summary>
    /// In PlantBomb missions OnTriggerEnter enables element 0 without a length check, so such
    /// checkpoints need at least one entry.
    /// </summary>
    public GameObject[] objectsToActivateAfterEnemyKill;
    [HideInInspector]
    public bool inTheCar;
    [HideInInspector]
    public bool carChaseTriggered;
    GameObject player;///this is our main character
    Vector3 playerPos;
    /// <summary>
    /// The collider that entered during PickupOnCar; UnFreezeVehicle clears the kinematic flag on
    /// its root Rigidbody.
    /// </summary>
    private GameObject playerCar;
    /// <summary>
    /// Turns on OpenObjects, sets the information text, and ends by deactivating this checkpoint so it
    /// cannot fire again while hidden, except a GetACar point reached on foot.
    /// </summary>
    public void Mission()
    {
        if (OpenObjects != null && OpenObjects.Length > 0)
        {
            for (int i = 0; i < OpenObjects.Length; i++)
            {
                OpenObjects[i].SetActive(true);
            }
        }
        // The loop above turns element 0 on, and this turns it off again, so with
        // NoInformationText only the other objects stay visible.
        if (NoInformationText && OpenObjects != null && OpenObjects.Length > 0)
        {
            OpenObjects[0].SetActive(false);

        }

        // For GetACar the decision uses the root of RCC_Demo.instance.playerMain, not the collider
        // that entered: an AIVehicle there counts as being in a car.
        if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.GetACar)
        {
            if (RCC_Demo.instance.playerMain.transform.root.GetComponent<AIVehicle>() != null)
            {
                 informationText.text = message;
                // When called from OnTriggerEnter, currentMissionTask is this object, so this
                // reads the same OpenObjects. If it is non-null the next checkpoint opens and
                // element 0 is shown again; otherwise the object is hidden here and again at the
                // end.
                if (GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects != null)
                {
                    GameController.Instance.missionManager.OpenMission();
                    if (GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects.Length > 0)
                        GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects[0].gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);

                }
            }

            else
            {
                // On foot the point stays, so the car can still be brought to it.
                informationText.text = messageAfterTrigger;
                return;
            }
        }
        else
        {
            // Any type other than GetACar only swaps to messageAfterTrigger before the final
            // deactivation.
            informationText.text = messageAfterTrigger;
        }


        gameObject.SetActive(false);
    }
    void OnTriggerEnter(Collider other)
    {
        // The player is recognised by the PlayerCollider tag, or by a PlayerScript on or under the
        // collider's root.
        if (other.gameObject.CompareTag("PlayerCollider") || other.transform.root.GetComponent<PlayerScript>() || other.transform.root.GetComponentInChildren<PlayerScript>())
        {
            // The collider's root must carry a Rigidbody; its velocity is zeroed so the player
            // stops at the point.
            other.gameObject.transform.root.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // This is set first because the later branches, and Mission() for GetACar, read
            // OpenObjects through currentMissionTask.
            GameController.Instance.currentMissionTask = this.gameObject;
            // PickupOnCar and GetACar are excluded here because they have their own branches
            // below. ChaseCar, DestroyHeli and bomb points also pass through here, so Mission()
            // runs again in their own branches.
            if (GameController.Instance.missionManager.currentType != MissionManager.MisisonType.PickupOnCar && GameController.Instance.missionManager.currentType != MissionManager.MisisonType.GetACar)
            {
                if (GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects != null)
                {
                    gameObject.GetComponent<MissionCheckPoint>().Mission();
                }
                else
                {
                    gameObject.SetActive(false);
                }

            }


            if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.ChaseCar)
            {
                carChaseTriggered = true;
                if (GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects != null)
                {
                    gameObject.GetComponent<MissionCheckPoint>().Mission();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }


            // For these types the next checkpoint opens on entry, after the generic path has
            // already run Mission() or hidden the point.
            if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.GoToFriend || GameController.Instance.missionManager.currentType == MissionManager.MisisonType.PickBriefcase || GameController.Instance.missionManager.currentType == MissionManager.MisisonType.PointToGo)
            {
                GameController.Instance.missionManager.OpenMission();
                gameObject.SetActive(false);
            }
            // This branch completes only when the collider root has both AIVehicle and
            // CarComponents and its vehicleStatus is Player; entering on foot or in another car
            // does nothing.
            if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.PickupOnCar)
            {
                if (other.gameObject.transform.root.GetComponent<AIVehicle>() != null)
                {
                    if (other.gameObject.transform.root.GetComponent<CarComponents>() != null)
                    {

                        playerCar = other.gameObject;
                        if (other.gameObject.transform.root.GetComponent<AIVehicle>().vehicleStatus == VehicleStatus.Player)
                        {
                            gameObject.SetActive(false);
                            other.gameObject.transform.root.GetComponent<Rigidbody>().isKinematic = true;
                            GameController.Instance.missionManager.OpenMission();
                            Mission();
                            Invoke("UnFreezeVehicle", 3);
                            

                        }
                    }
                }
            }
            if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.DestroyHeli)
            {
                gameObject.GetComponent<MissionCheckPoint>().Mission();
            }
            if (isBombPlantMission)
            {
                gameObject.GetComponent<MissionCheckPoint>().Mission();
            }
            if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.PlantBomb)
            {
                // The checkpoint read here is currentMissionTask, which is this object.
                GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().objectsToActivateAfterEnemyKill[0].gameObject.SetActive(true);
                gameObject.SetActive(false);
            }


            // Mission() then leaves the point active and shows messageAfterTrigger if the player
            // is on foot; in a car it shows message and opens the next checkpoint.
            if (GameController.Instance.missionManager.currentType == MissionManager.MisisonType.GetACar)
            {
                if (other.gameObject.transform.root.GetComponent<AIVehicle>() == null)
                {
                    inTheCar = true;
                }

                if (GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects != null)
                {
                    gameObject.GetComponent<MissionCheckPoint>().Mission();
                }
                else
                {
                    gameObject.SetActive(false);

                }


            }

            // The objective typer runs for any entry with non-null OpenObjects unless the point is
            // flagged no-text, bomb plant or story camera; FindObjectOfType searches the scene on
            // each such entry.
            if (GameController.Instance.currentMissionTask.GetComponent<MissionCheckPoint>().OpenObjects != null && !NoInformationText && !isBombPlantMission && !isStoryCameraTask)
            {
                FindObjectOfType<ObjectiveTextTyper>().WriteText();

            }

        }
    }
    /// <summary>
    /// Restores the player's locomotion animator, shows the timer and starts it at
    /// missionManager.missionTime, then opens the next checkpoint.
    /// </summary>
    void OriginalAnimator()
    {
        player.GetComponent<Animator>().runtimeAnimatorController = player.gameObject.GetComponent<TPSA_WeaponController>().locomotionAnimator;

        LevelsManager.instance.timeToActivate.gameObject.SetActive(true);
        LevelsManager.instance.timer.GetComponent<Timerscript>().time = GameController.Instance.missionManager.GetComponent<MissionManager>().missionTime;
        GameController.Instance.missionManager.OpenMission();
    }
    /// <summary>
    /// Invoked three seconds after a PickupOnCar completion to undo the kinematic freeze.
    /// </summary>
    void UnFreezeVehicle()
    {
        playerCar.gameObject.transform.root.GetComponent<Rigidbody>().isKinematic = false;
    }

}
