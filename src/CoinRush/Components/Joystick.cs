/*
 * Turns the pointer's offset from where the latest press began into a move vector. InputListener's
 * TouchScreen event stores each new press point, and MoveVecNormal measures the current pointer
 * against it whenever it is read. Connect and Disconnect only set a flag and don't gate the
 * vector.
 */
using UnityEngine;

namespace CoinRush.Components
{
    /// <summary>
    /// Virtual joystick centred where the press began. Dragging Radius pixels away gives full
    /// deflection; MoveVecNormal never exceeds length 1.
    /// </summary>
    public class Joystick : MonoBehaviour
    {
        public static Joystick Instance { get; private set; }

        public float Radius = 100;

        private Vector3 touchPoint;

        public bool Connected { get; private set; }

        public Vector3 MoveVecNormal
        {
            get
            {
                // With Radius 100, a pointer 50 px right of the press gives (0.5, 0, 0), and 200
                // px right gives (2, 0, 0), which is clamped to (1, 0, 0).
                Vector3 move = (Input.mousePosition - touchPoint) / Radius;
                return move.magnitude > 1f ? move.normalized : move;
            }
        }

        private void Awake()
        {
            Instance = this;
            InputListener.TouchScreen += InputListener_TouchScreen;
        }

        private void OnDestroy()
        {
            InputListener.TouchScreen -= InputListener_TouchScreen;
        }

        public Joystick Connect()
        {
            Connected = true;
            return this;
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public void InputListener_TouchScreen(Vector3 position)
        {
            touchPoint = position;
        }
    }
}
