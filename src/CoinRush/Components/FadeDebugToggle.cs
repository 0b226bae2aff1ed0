/*
 * Flips whether the ToggleText object is active and relabels SenderText with the action the next
 * press will take.
 */
using HyperCasual.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
    public class FadeDebugToggle : MonoBehaviour
    {
        public Text ToggleText;
        public Text SenderText;

        #region Methods

        public void PerformFadeToggle()
        {
            var enabled = ToggleText.gameObject.activeSelf;

            ToggleText.gameObject.SetActiveState(!enabled);
            // activeSelf is read after the change, so a toggle text that just became visible
            // labels the button "Fade".
            SenderText.text = $"{(ToggleText.gameObject.activeSelf ? "Fade" : "Show")}\nDebug Toggle";
        }

        #endregion
    }
}
