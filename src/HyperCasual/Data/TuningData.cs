using UnityEngine;

namespace HyperCasual.Data
{
    /// <summary>
    /// Camera tuning: field of view, follow offset and the player's screen position.
    /// </summary>
    public class TuningData : ScriptableObject
    {
        public float CameraFOV;
        public float CameraXpos;
        public float CameraYpos;
        public float CameraZpos;
        public float playerX;
        public float playerY;
    }
}
