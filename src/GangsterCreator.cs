/*
 * Acts as a one-shot spawner: each enable instantiates the prefab at the spawn point, disables the
 * spawner and passes its waypoints, state and mission flags to the spawn.
 */
using UnityEngine;

public class GangsterCreator : MonoBehaviour {

	public GameObject ObjectToCreat;
	public Transform creatPosTranform;
	public SAICWaypointsContainer saicWayPoints;
	public EnemyScript.ENEMY_STATE enemyState;
	public bool isContainPackage = false;
	public bool isMissionsGangster = false;
	// Use this for initialization
	void OnEnable () {
		// Spawns one unit above the point; disabling afterwards means every re-enable spawns
		// another.
		GameObject gangTemp = Instantiate(ObjectToCreat,creatPosTranform.transform.position + Vector3.up,creatPosTranform.transform.rotation);
		gameObject.SetActive (false);
		if(gangTemp.GetComponent<EnemyScript>())
		{
			gangTemp.GetComponent<EnemyScript>().saicWayPoints = saicWayPoints;
			gangTemp.GetComponent<EnemyScript>().enemyState = enemyState;
			gangTemp.GetComponent<EnemyScript>().isContainPackage = isContainPackage;
			gangTemp.GetComponent<EnemyScript>().isMissionsGangster = isMissionsGangster;
		}
	}
}
