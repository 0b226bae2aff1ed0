/*
 * Sets the display text to "LEVEL n" at the start of each run. n is the zero-based CurrentLevel
 * plus one, so level 0 shows "LEVEL 1".
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CoinRush.Components
{
  public class LevelNameDisplay : MonoBehaviour, IInitializable
  {
    public GameObject Display;
    public RunManager Run => RunManager.Instance;

    public void Initialize()
    {
      Run.RunStarting += ShowLevelName;
    }

    private void ShowLevelName(object sender, EventArgs args)
    {
      var currentLevel = Run.GetComponent<LevelFunnelManager>().LevelList.CurrentLevel;

      Display.GetComponent<TextMeshProUGUI>().text = "LEVEL " + (currentLevel + 1);
    }
  }
}
