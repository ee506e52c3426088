// Stand-in for the ControlFreak2 touch-input asset: its on-screen controls are not here, so it reads
// the engine's input, which the host feeds.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
        public static bool GetButton(string name) => Input.GetButton(name);
        public static bool GetKey(KeyCode key) => Input.GetKey(key);
        public static bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
    }
}
