/*
 * Marks the main menu as current whenever this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class OnBack : MonoBehaviour {

    public GameObject back;
    private void OnEnable()
    {
        MainMenuManager.isMainMenu = true;
    }
}
