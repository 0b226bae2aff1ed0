/*
 * Lets a debug field set the current level. The typed number is stored zero-based in the prefs and
 * in the level list, and then the level is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using CoinRush.Data;
using CoinRush.Utilities;

namespace CoinRush.Components
{
    public class DebugLevelSelection : MonoBehaviour
    {
		public InputField LevelInput;
		public Text CurrentLevelDisplay;

        public void OnEnable() {
            this.RefreshText();
        }

        public void SetLevel () {
            int level = int.Parse(LevelInput.text);
            // Values of 1 or less become 1. For example, typing 5 stores 4, and RefreshText adds 1
            // back to show 5.
            if(level <= 1) {
                level = 1;
            }
            GamePrefs.SetCurrentLevel(level - 1);
            this.RefreshText();

            RunManager.Instance.GetComponent<LevelFunnelManager>().LevelList.CurrentLevel = level - 1;
            DebugLevelRefresh.Perform();
        }

        private void RefreshText () {
            int current_level = GamePrefs.GetCurrentLevel() + 1;
            CurrentLevelDisplay.text = string.Format("Current Level: {0}", current_level);
            LevelInput.text = current_level.ToString();
        }
    }
}
