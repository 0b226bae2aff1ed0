/*
 * Shows or hides the debug manager's view and sets the sender's label to "Hide" or "Show",
 * followed by "Debug View" on a second line, to match the new state.
 */
using CoinRush.Data;
using CoinRush.Utilities;
using HyperCasual.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
    public class ToggleDebugView : MonoBehaviour
    {
        public Text SenderText;

        public void PerformToggle() {
            LevelDebugManager manager = RunManager.Instance.GetComponent<LevelDebugManager>();
            manager.DebugView.SetActiveState(!manager.DebugView.activeSelf);
            this.SenderText.text = string.Format("{0}\nDebug View", manager.DebugView.activeSelf ? "Hide" : "Show");
        }
    }
}
