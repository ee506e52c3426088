using UnityEngine;

/// <summary>
/// Marks an obstacle the player can pass, and how.
/// </summary>
public class TPSA_JumpObject : MonoBehaviour {
	public TPSA_Jump.Type JumpType;
}
