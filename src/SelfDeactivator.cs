using UnityEngine;

public class SelfDeactivator : MonoBehaviour {

	private Rigidbody rb;
	public float timeToDecative;
	public bool isDeactiveByPooling;

	/// <summary>
	/// Runs on every enable, so a reused object restarts its countdown of timeToDecative seconds.
	/// </summary>
	void OnEnable(){
		Invoke ("DeactiveSelf", timeToDecative);
	}
	// A hidden or pooled object drops its countdown, so a stale one cannot pool it again or cut a
	// reused one short.
	void OnDisable(){
		CancelInvoke ();
	}
	private void DeactiveSelf(){
		if (isDeactiveByPooling) {
			ObjectPool.instance.PoolObject(this.gameObject);
		} else {
			this.gameObject.SetActive (false);
		}
	}
}
