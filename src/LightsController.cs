/*
 * Switches a set of light objects from the parent car's brake input. All start off, turn on while
 * brake input is above zero, and turn off when it returns to exactly zero.
 */
using UnityEngine;

public class LightsController : MonoBehaviour {

    public GameObject[] Lights;
    RCC_CarControllerV3 carController;

    /// <summary>
    /// Remembers the current state so SetActive runs only on a change, not on every physics step.
    /// </summary>
    bool isLightOn;
    // Use this for initialization
    void Start () {
        carController = GetComponentInParent<RCC_CarControllerV3>();
        isLightOn = false;
        for (int a = 0; a < Lights.Length; a++) {
            Lights[a].SetActive(false);
            }
    }
	
	void FixedUpdate () {
        if (carController.brakeInput > 0 && !isLightOn) {
            isLightOn = true;
             for (int a = 0; a < Lights.Length; a++) {
                        Lights[a].SetActive(true);
            }
        }
        else if (carController.brakeInput == 0 && isLightOn){
            isLightOn = false;
            for (int a = 0; a < Lights.Length; a++) {
                        Lights[a].SetActive(false);
            }
        }
	}
}
