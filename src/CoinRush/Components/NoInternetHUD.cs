/*
 * Shows and hides a no-connection popup through one static instance. Show opens the popup of the
 * HUD that woke last. When LevelInterfaceManager raises CloseNoInternetHUD, the popup is hidden
 * and the manager is told through NoInternetHudHidden.
 */
using UnityEngine;

namespace CoinRush.Components
{
    /// <summary>
    /// Popup telling the player there is no connection. It closes when LevelInterfaceManager
    /// raises CloseNoInternetHUD.
    /// </summary>
    public class NoInternetHUD : MonoBehaviour
    {
        public GameObject Popup;

        private static NoInternetHUD instance;

        private void Awake()
        {
            instance = this;
            LevelInterfaceManager.CloseNoInternetHUD += LevelInterfaceManager_CloseNoInternetHUD;
        }

        private void OnDestroy()
        {
            LevelInterfaceManager.CloseNoInternetHUD -= LevelInterfaceManager_CloseNoInternetHUD;
        }

        public static void Show()
        {
            // Needs Awake to have run first, since instance is only set there.
            instance.Popup.SetActive(true);
        }

        private void LevelInterfaceManager_CloseNoInternetHUD()
        {
            Popup.SetActive(false);
            LevelInterfaceManager.instance.NoInternetHudHidden();
        }
    }
}
