using UnityEngine;

/// <summary>
/// A pickup. While the player stands in its trigger the player can pick it up, and this is the object
/// it picks.
/// </summary>
public class TPSA_PickObject : MonoBehaviour {
	public TPSA_Object.Type type;
	public TPSA_PickPosition.Position PickPosition;
	public int WeaponId;
	public int Quantity = 1;
	public TPSA_BulletType.Type BulletType;

	void OnTriggerEnter (Collider other) {
		TPSA_PlayerController player = other.transform.root.GetComponent<TPSA_PlayerController> ();
		if (player != null) {
			player.CanPickup = true;
			player.SetPickObject (this);
		}
	}

	void OnTriggerExit (Collider other) {
		TPSA_PlayerController player = other.transform.root.GetComponent<TPSA_PlayerController> ();
		if (player != null) {
			player.CanPickup = false;
		}
	}
}
