using UnityEngine;

/// <summary>
/// Left-hand IK settings: whether the hand follows Target, the current weapon's grip.
/// </summary>
public class TPSA_IKArmSolver : MonoBehaviour {
	public bool IsActive;
	public Transform Target;
}
