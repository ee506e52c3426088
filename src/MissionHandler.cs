using UnityEngine;

/// <summary>
/// instance is set only in Start, so earlier lookups see null.
/// </summary>
public class MissionHandler : MonoBehaviour {
    public GameObject[] missionPoints;
    public static MissionHandler instance;
	// Use this for initialization
	void Start ()
    {
        instance = this;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
