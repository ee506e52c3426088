/*
 * Hides its own object once a PlayerCollider-tagged collider enters its trigger.
 */
using UnityEngine;

public class StartHider : MonoBehaviour {


	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag ("PlayerCollider")) {
			gameObject.SetActive (false);
		}
	}
}
