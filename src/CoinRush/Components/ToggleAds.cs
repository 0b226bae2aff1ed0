/*
 * Flips the ad wrapper's static debug flag and labels the button "Ads On" while the flag is true
 * and "Ads Off" while it is false; OnEnable restores the label.
 */
using HyperCasual.PsdkSupport;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components {
    public class ToggleAds : MonoBehaviour
    {
        public Button Button;

        public void Toggle() {
			PSDKWrapper.DebugDisableAds = !PSDKWrapper.DebugDisableAds;
			Button.GetComponentInChildren<Text>().text = PSDKWrapper.DebugDisableAds ? "Ads On" : "Ads Off";
		}

		public void OnEnable() {
			Button.GetComponentInChildren<Text>().text = PSDKWrapper.DebugDisableAds ? "Ads On" : "Ads Off";
		}
    }
}
