/*
 * Enables the handle animator when the next run starts, once InitializeForRun has subscribed it to
 * the run manager's RunStarting event.
 */
using System;
using UnityEngine;

namespace CoinRush.Components {
    public class LevelNewStartSegment : MonoBehaviour {
        public Animator HandleAnimator;

        public LevelNewStartSegment InitializeForRun()
        {
            Debug.Log("LevelNewStartSegment::Initializing For Run");
            RunManager.Instance.RunStarting += this.HandleRunStarting;
            return this;
        }

        private void HandleRunStarting(object sender, EventArgs args)
        {
            Debug.Log("LevelNewStartSegment::Handling Run Started");
            // Unsubscribes on the first call, so each InitializeForRun enables the animator only
            // once.
            RunManager.Instance.RunStarting -= this.HandleRunStarting;

            if (HandleAnimator != null)
            {
                HandleAnimator.enabled = true;
            }
        }
    }
}
