using UnityEngine;
using ControlFreak2;

/// <summary>
/// Third-person camera. AimX follows the horizontal look input while the camera can be controlled;
/// the camera stays Distance behind LookAt, facing its way unless rotation is free.
/// </summary>
public class TPSA_PlayerCamera : MonoBehaviour {
	public static float hSpeedZoomValue = 1;
	public bool CanControll = true;
	public bool IsAimed;
	public bool IsCrouched;
	public float AimX;
	public Transform LookAt;
	public Transform AimTarget;
	public Camera MCamera;
	public Camera CameraObject;
	public float Distance = 3f;
	bool freeRotation;

	public void SetFreeRotation (bool free) {
		freeRotation = free;
	}

	void LateUpdate () {
		if (CanControll) {
			AimX += CF2Input.GetAxis ("Mouse X") * hSpeedZoomValue;
		}
		if (LookAt == null) {
			return;
		}
		if (!freeRotation) {
			transform.rotation = LookAt.rotation;
		}
		transform.position = LookAt.position - transform.forward * Distance;
	}
}
