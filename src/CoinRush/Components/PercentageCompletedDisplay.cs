/*
 * When a run fails, turns RunManager.currentLevelProgress into an integer percentage, shows it as
 * "n%" and caches it for GetLevelPercentage.
 */
using System;
using TMPro;
using UnityEngine;

namespace CoinRush.Components
{
  public class PercentageCompletedDisplay : MonoBehaviour, IInitializable
  {
    public GameObject Display;
    int levelPercentage;
    public RunManager Run { get { return RunManager.Instance; } }

    public void Initialize()
    {
      Run.RunFailed += HandleRunFailed;
    }

    private void HandleRunFailed(object sender, EventArgs args)
    {
      // The cast truncates, so 0.678 gives 67. Before the first failure the cached value is 0.
      levelPercentage = (int)(RunManager.Instance.currentLevelProgress * 100);
      Display.GetComponent<TextMeshProUGUI>().text = String.Format("{0}%", levelPercentage);
    }
    public int GetLevelPercentage()
    {
      return levelPercentage;
    }

  }
}
