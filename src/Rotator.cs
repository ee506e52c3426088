/*
 * Swings the object around its local z axis between -_Angle and +_Angle degrees along a sine
 * curve, with each full swing taking 2π·_Period seconds.
 */
using UnityEngine;
public class Rotator : MonoBehaviour{

	public float _Angle;
	public float _Period;
	
	private float _Time;

	//--------------------------------
	//	UPDATE
	//--------------------------------
	void Update () {
		_Time += Time.deltaTime;
		float _Sin = Mathf.Sin(_Time / _Period );
		transform.localRotation = Quaternion.Euler (new Vector3 (0,  0, _Sin * _Angle));
	}
}
