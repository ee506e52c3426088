using UnityEngine;

/// <summary>
/// Aim pose settings: whether the aim pose is on, the character it turns and the right hand's
/// rotation adjustment for the current weapon.
/// </summary>
public class TPSA_AimController : MonoBehaviour {
	public bool Active;
	public Transform Character;
	public Quaternion RightHandRotationAdjust = Quaternion.identity;
}
