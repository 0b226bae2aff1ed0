/*
 * In debug builds, spawns the debug view and menu from the assigned objects, shows both, hides the
 * menu while a run is in progress and shows it again when the run finishes.
 */
using CoinRush.Utilities;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Components
{
    public class LevelDebugManager : MonoBehaviour
    {
        public GameObject DebugView;
        public GameObject DebugMenu;

        /// <summary>
        /// Conditional only strips calls compiled from C# source, while Unity invokes Start as a
        /// message, so the isDebugBuild check below is what guards it at runtime.
        /// </summary>
        [System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
        public void Start()
        {
            Debug.Log("LevelDebugManager::Starting");

            if(Debug.isDebugBuild == false)
            {
                return;
            }

            // The fields are replaced with the spawned objects, so the run handlers toggle these
            // copies.
            DebugView = Utilities.GameUtilities.InstantiateEntity.Perform(DebugView).SetActiveState(true);
            DebugMenu = Utilities.GameUtilities.InstantiateEntity.Perform(DebugMenu).SetActiveState(true);

            RunManager.Instance.RunStarting += HandleRunStarted;
            RunManager.Instance.RunFinished += HandleRunFinished;
        }

        private void HandleRunFinished(object sender, System.EventArgs args)
        {
            DebugMenu.SetActiveState(true);
        }

        private void HandleRunStarted(object sender, System.EventArgs args)
        {
            DebugMenu.SetActiveState(false);
        }
    }
}
