using System;
using UnityEngine;

namespace CoinRush.Components
{
    /// <summary>
    /// Reads the pointer each frame: mouseDown while it is held, and TouchScreen with its
    /// position when a press begins.
    /// </summary>
    public class InputListener : MonoBehaviour
    {
        public static bool mouseDown;
        public static event Action<Vector3> TouchScreen;

        private void Update()
        {
            mouseDown = Input.GetMouseButton(0);
            if (Input.GetMouseButtonDown(0))
            {
                TouchScreen?.Invoke(Input.mousePosition);
            }
        }
    }
}
