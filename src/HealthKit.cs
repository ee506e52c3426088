/*
 * Heals the player on trigger contact by healthToIncrease, capped at MAX_HEALTH (95 + 10 gives
 * 100), then refreshes the bar and disables the pickup's root object.
 */
using UnityEngine;

public class HealthKit : MonoBehaviour {
	public float healthToIncrease = 10f;

	void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.CompareTag("PlayerCollider") || other.transform.root.GetComponent<PlayerScript>() || other.transform.root.GetComponentInChildren<PlayerScript>())
		{
			HudMenuManager.instance.currentHealth += healthToIncrease;
			if (HudMenuManager.instance.currentHealth > HudMenuManager.MAX_HEALTH) {
				HudMenuManager.instance.currentHealth = HudMenuManager.MAX_HEALTH;
			}
			HudMenuManager.instance.refreshHealth();
			gameObject.transform.root.gameObject.SetActive(false);
		}
	}
}
