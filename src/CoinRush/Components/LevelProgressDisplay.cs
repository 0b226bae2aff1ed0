/*
 * Drives the progress slider with (lastCoinPos + coin z) / levelSize and broadcasts that fraction
 * through the static ReportCurrentProgress event. At run start it shows the current and next level
 * numbers. lastCoinPos is an offset: it takes the last coin position's z on death, drops by 20 on
 * revival and is zeroed only for New and Retry starts. levelFailed freezes updates from death
 * until the next run start.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
  public class LevelProgressDisplay : MonoBehaviour
  {
    public GameObject CurrentDisplay;
    public GameObject NextDisplay;
    public Slider Slider;
    public LevelLayoutManager LayoutManager;
    /// <summary>
    /// Starts with an empty handler, so Update can invoke it without a null check.
    /// </summary>
    public static event Action<float> ReportCurrentProgress = (float currentProgress) => { };


    public RunManager Run { get { return RunManager.Instance; } }

    private float levelSize;
    private float lastCoinPos;
    private bool levelFailed;

    public void Start()
    {
      levelFailed = false;
      LayoutManager = RunManager.Instance.GetComponent<LevelLayoutManager>();

      // Static event; OnDestroy removes this handler so the destroyed component stops receiving
      // it.
      RunManager.CoinRevived += HandleCoinRevival;
      Run.RunStarting += InitializeForRun;
      Coin.Instance.Died += (object sender, EventArgs args) => { HandleRunFailed(); };
      RunManager.Instance.RunStarting += (object sender, EventArgs args) => { HandleRunStarting(); };

      levelSize = LayoutManager.LevelSize;
    }

    private void HandleCoinRevival()
    {
      lastCoinPos -= 20;
    }

    private void HandleRunFailed()
    {
      levelFailed = true;
      // The z at death becomes the base that Update adds the coin's current z to.
      lastCoinPos = RunManager.Instance.GetLastCoinPosition().z;
    }

    private void HandleRunStarting()
    {
      levelFailed = false;
    }

    private void InitializeForRun(object sender, EventArgs args)
    {
      Slider.value = 0;

      var current = Run.GetComponent<LevelFunnelManager>().LevelList.CurrentLevel + 1;
      CurrentDisplay.GetComponent<TextMeshProUGUI>().text = current.ToString();

      var next = current + 1;
      NextDisplay.GetComponent<TextMeshProUGUI>().text = next.ToString();

      // Other start types keep lastCoinPos, so progress carries on from the stored offset.
      if (RunManager.Instance.StartType == CoinRush.Enums.RunStartType.New ||
      RunManager.Instance.StartType == CoinRush.Enums.RunStartType.Retry)
      {

      lastCoinPos = 0;
      levelSize = LayoutManager.LevelSize;
      }
    }

    void OnDestroy()
    {
      RunManager.CoinRevived -= HandleCoinRevival;
    }

    public void PauseBtnClicked()
    {
      if (!RunManager.Instance.IsPauseBlocked())
      {      RunManager.Instance.PauseGame(true);
      }
    }
    public void Update()
    {
      if (levelFailed)
      {
        return;
      }

      float currentPos = lastCoinPos + Coin.Instance.transform.position.z;
      // No clamping. lastCoinPos 0, coin z 50 and levelSize 200 give 0.25.
      float currentProgress = currentPos / levelSize;

      Slider.value = currentProgress;
      ReportCurrentProgress(currentProgress);
    }
  }
}
