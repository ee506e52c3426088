/*
 * Applies the inspector's per-layer culling distances to this camera, first forcing layer 10 to 15
 * units.
 */
using UnityEngine;

public class LayerCullingDistance : MonoBehaviour {

	public float[] distances;

	void Start () {
        Camera cam = GetComponent <Camera> ();
        distances[10] = 15;
        cam.layerCullDistances = distances;
    }
}
