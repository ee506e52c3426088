/*
 * Spawns one copy of ObjectToCreat one unit above creatPosTranform with its rotation, then
 * deactivates its own GameObject.
 */
using UnityEngine;

public class ObjectCreator : MonoBehaviour {
    public GameObject ObjectToCreat;
    public Transform creatPosTranform;

    // Use this for initialization
    void Start () {
        Instantiate(ObjectToCreat, creatPosTranform.transform.position + Vector3.up, creatPosTranform.transform.rotation);
        this.gameObject.SetActive(false);
    }
}
