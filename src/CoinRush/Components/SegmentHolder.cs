using UnityEngine;

namespace CoinRush.Components
{
    /// <summary>
    /// Parent of the spawned segments. The coin disables each marker trigger it passes; Reset
    /// turns them all back on.
    /// </summary>
    public class SegmentHolder : MonoBehaviour
    {
        public static SegmentHolder Inst;

        private void Awake()
        {
            Inst = this;
        }

        public void Reset()
        {
            foreach (SegmentStart marker in GetComponentsInChildren<SegmentStart>(true))
            {
                marker.GetComponent<Collider>().enabled = true;
            }

            foreach (SegmentEnd marker in GetComponentsInChildren<SegmentEnd>(true))
            {
                marker.GetComponent<Collider>().enabled = true;
            }
        }
    }
}
