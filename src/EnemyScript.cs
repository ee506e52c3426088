using UnityEngine;

/// <summary>
/// A gangster. Weapons send ReceiveDamage by name; at no health it dies, is counted, and a mission's
/// gangster reports the kill to the current level mission. Its path and state are for the waypoint AI;
/// in the ATTACK state it also hurts the player within its reach, once per attackRate seconds.
/// </summary>
public class EnemyScript : MonoBehaviour {
	public enum ENEMY_STATE {
		PATROL,
		ATTACK
	}
	public static int gangsterKillCount;
	public SAICWaypointsContainer saicWayPoints;
	public ENEMY_STATE enemyState;
	public bool isContainPackage;
	public bool isMissionsGangster;
	public float health = 100f;
	public float attackRange = 15f;
	public float attackRate = 2f;
	bool isDead;
	float nextAttackTime;

	void Update () {
		if (enemyState != ENEMY_STATE.ATTACK || MConstants.isGameOver || Time.time < nextAttackTime) {
			return;
		}
		TPSA_PlayerController player = AIContoller.manager.playerContoller;
		if (player.gameObject.activeInHierarchy && Vector3.Distance (player.transform.position, transform.position) <= attackRange) {
			nextAttackTime = Time.time + attackRate;
			// The HUD's doDamage hurts with a negative value.
			HudMenuManager.instance.doDamage (-HudMenuManager.Damage);
		}
	}

	public void ReceiveDamage (TPSA_Damage damage) {
		if (isDead) {
			return;
		}
		health -= damage.Damage;
		if (health <= 0) {
			isDead = true;
			gangsterKillCount++;
			if (isMissionsGangster) {
				LevelsManager.instance.missioninfoList[MConstants.CurrentLevelNumber - 1].GangsterKills ();
			}
			Destroy (gameObject);
		}
	}
}
