using UnityEngine;

/// <summary>
/// Moves one marker through the checkpoints array in order. checkpointCount is the index the marker
/// currently sits at.
/// </summary>
public class MissionCheckpointController : MonoBehaviour
{
    public GameObject checkpointToMove;
    public GameObject[] checkpoints;
    public static MissionCheckpointController instance;
    public int checkpointCount;
    public GameObject currentCheckpoint;
    // Use this for initialization
    void Start ()
    {
        instance = this;
        checkpointToMove.transform.position = checkpoints[0].transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// This function will check the if the checkpoints are about to complete and if yes then u win
    /// </summary>
    public void CheckpointCheck()
    {
        // Advances while a next index exists and wins at the last one. With 3 checkpoints, calls
        // at index 0 and 1 move the marker and the call at index 2 wins.
        if (checkpointCount < checkpoints.Length - 1)
        {
            gameObject.GetComponent<AudioSource>().Play();
            checkpointCount++;
            checkpointToMove.transform.position = checkpoints[checkpointCount].transform.position;
        }
        else
        {
            checkpointToMove.gameObject.SetActive(false);
            HudMenuManager.instance.OpenWorldGameWin();
            Debug.Log("You win");
        }
    }
}
