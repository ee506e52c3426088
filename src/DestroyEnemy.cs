using UnityEngine;

/// <summary>
/// Lets the HUD remove a spawned enemy when an open-world mission ends.
/// </summary>
public class DestroyEnemy : MonoBehaviour {
	public void DestroyMe () {
		Destroy (gameObject);
	}
}
