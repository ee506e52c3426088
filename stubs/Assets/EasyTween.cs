// Stand-in for the EasyTween UI asset. There is no screen, so nothing is animated.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public void playAnimation() { }
}
