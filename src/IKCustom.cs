/*
 * Drives both hands toward optional target transforms during Unity's IK pass. When ikActive is
 * set, both hands get full weight and move to their assigned targets; otherwise their weights drop
 * to zero.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class IKCustom : MonoBehaviour {

	public Animator animator;
	public bool ikActive = false;
	public IKPointsClass IKPoints;

	void Awake () {
	}

	/// <summary>
	/// Unity calls this only for Animator layers with IK pass enabled; a hand whose target is null
	/// still gets full weight but no new position this frame.
	/// </summary>
	void OnAnimatorIK () {
		if(animator){
			if (ikActive) {
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand , 1);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand , 1);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand , 1);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand , 1);
				if(IKPoints.leftHand != null){
					animator.SetIKPosition(AvatarIKGoal.LeftHand , IKPoints.leftHand.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand , IKPoints.leftHand.rotation);
				}
				if(IKPoints.rightHand != null){
					animator.SetIKPosition(AvatarIKGoal.RightHand , IKPoints.rightHand.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand , IKPoints.rightHand.rotation);
				}
			} else {
				// The inactive branch zeroes the weights of both hands.
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand , 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand , 0);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand , 0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand , 0);
			}
		}
	}
	[System.Serializable]
	public class IKPointsClass{
		public Transform rightHand;
		public Transform leftHand;
	}
}
