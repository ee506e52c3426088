using UnityEngine;

/// <summary>
/// Every callback is empty. Unity still calls an empty Update each frame while enabled.
/// </summary>
public class InformationActive : MonoBehaviour {
	bool isFirstTime;

	void OnEnable()
	{

	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
