// Stand-in for the Realistic Car Controller asset: the parts of it the scripts reach. No car is driven;
// the car the player sits in takes the brake from the input.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float brakeInput;

    /// <summary>The car the player sits in brakes while the vertical axis is held back.</summary>
    void Update()
    {
        if (RCC_Demo.instance && RCC_Demo.instance.playerMain.transform.root == transform)
            brakeInput = Mathf.Clamp01(-Input.GetAxis("Vertical"));
    }
}

public class RCC_Demo : MonoBehaviour
{
    public static RCC_Demo instance;
    public GameObject playerMain;
    public Vector3 tutorialRotation;

    void Awake()
    {
        instance = this;
    }

    /// <summary>Turns the player to the rotation the tutorial's joystick step starts from.</summary>
    public void setTutorialRotation()
    {
        playerMain.transform.eulerAngles = tutorialRotation;
    }
}

public class RCC_DashboardInputs : MonoBehaviour { }

public class RCC_MobileButtons : MonoBehaviour { }
