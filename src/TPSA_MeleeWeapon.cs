/*
 * Each frame, while the controller is in melee with a selected weapon that has no bullet type and
 * has a melee start point, this linecasts between the weapon's melee points and passes the first
 * non-player hit to the controller. Otherwise it clears the cached points.
 */
using UnityEngine;

public class TPSA_MeleeWeapon : MonoBehaviour
{
	public TPSA_PlayerController Pc;
	public Transform Player;
	public GameObject Teste;
	public LayerMask hitLayer;
	
	private Transform RaycastStartPosition;
	private Transform RaycastEndPosition;
	
	void Update()
	{
		if(Pc.UseMelee && Pc.PWController.CurrentSelectedWeapon != null && Pc.PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.None
			&& Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint != null)
		{
			RaycastStartPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayStartPoint;
			RaycastEndPosition = Pc.PWController.CurrentSelectedWeapon.MeleeRayEndPoint;
			
			RaycastHit hit;
			if(Physics.Linecast(RaycastStartPosition.position, RaycastEndPosition.position, out hit, hitLayer))			
			{
				// Colliders whose root object carries a PlayerScript are skipped.
				if(hit.collider.transform.root.gameObject.GetComponent<PlayerScript>() == null)
				{
					// This runs every frame that the line still overlaps a target, so one swing
					// can report several hits.
					Pc.HitEnemyWithMelee(hit.collider.gameObject, hit);
				}
			}
		}
		else
		{
			RaycastStartPosition = null;
			RaycastEndPosition = null;
		}
	}
}
