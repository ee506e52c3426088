using UnityEngine;

/// <summary>
/// A gangster. Weapons send ReceiveDamage by name; at no health it dies, is counted, and a mission's
/// gangster reports the kill to the current level mission. Its path and state are for the waypoint AI.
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
	bool isDead;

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
