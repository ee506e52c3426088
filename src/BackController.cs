/*
 * Loads UIScene on any frame where Escape is pressed.
 */
using UnityEngine;

public class BackController : MonoBehaviour
{
    void Start()
    {

    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.LoadLevel("UIScene");
    }

}
