using UnityEngine;

/// <summary>
/// The damage message a weapon sends to what it hits.
/// </summary>
[System.Serializable]
public class TPSA_Damage {
	public RaycastHit hit;
	public Collider collider;
	public Ray ray;
	public float Damage;
	public float Power;
}
