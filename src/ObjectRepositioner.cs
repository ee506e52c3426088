using UnityEngine;

/// <summary>
/// Exposes an enemy field, and Start does nothing.
/// </summary>
public class ObjectRepositioner : MonoBehaviour {
    public GameObject enemy;
	// Use this for initialization
	void Start () {
		
	}
}
