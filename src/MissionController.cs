using UnityEngine;

/// <summary>
/// instance is set in Start, so it is still null for callers that run in Awake.
/// </summary>
public class MissionController : MonoBehaviour {
    public static MissionController instance;
    void Awake()
    {
      
    }
    // Use this for initialization
    void Start ()
    {
        instance = this;
    }
    
    // Update is called once per frame
    void Update ()
    {
		
	}
    public void Win()
    {
        Debug.Log("YouWin");
    }
    public void Lose()
    {
        Debug.Log("You Lose");
    }
}
