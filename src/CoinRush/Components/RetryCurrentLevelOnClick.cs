/*
 * Starts a retry of the current level through RunManager.InitializeRetryRun when the Button on
 * this GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
  public class RetryCurrentLevelOnClick : MonoBehaviour
  {
    public void Awake()
    {
      GetComponent<Button>().onClick.AddListener(HandleClick);
    }

    private void HandleClick()
    {
      Debug.LogFormat("Retrying Current Level");
      RunManager.Instance.InitializeRetryRun();
    }
  }
}
