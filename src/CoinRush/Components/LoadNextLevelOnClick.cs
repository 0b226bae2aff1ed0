/*
 * Calls RunManager.StartNextLevel when the Button on the same GameObject is clicked. Awake needs
 * that Button to be present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
  public class LoadNextLevelOnClick : MonoBehaviour
  {
    public static RunManager Run { get { return RunManager.Instance; } }

    public void Awake()
    {
      GetComponent<Button>().onClick.AddListener(HandleClick);
    }

    private void HandleClick()
    {
      Debug.LogFormat("Loading Next Level");
      Run.StartNextLevel();
    }
  }
}
