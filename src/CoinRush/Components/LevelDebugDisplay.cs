/*
 * Shows debug text with the level list name, the current segment name and its position out of the
 * layout total, and a smoothed fps readout. Awake blanks every field. Start subscribes to run
 * initialization and to the coin entering segments. Update smooths the frame time and LateUpdate
 * formats it.
 */
using System;
using HyperCasual.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoinRush.Components
{
  public class LevelDebugDisplay : MonoBehaviour
  {
    public Text LevelNameDisplay;
    public Text SegmentNameDisplay;
    public Text SegmentCountDisplay;
    public Text FPSDisplay;

    public RunManager Run { get { return RunManager.Instance; } }
    public Coin Player { get { return Coin.Instance; } }

    public float DeltaTime { get; private set; }

    public void Awake()
    {
      LevelNameDisplay.text = string.Empty;
      SegmentNameDisplay.text = string.Empty;
      SegmentCountDisplay.text = string.Empty;
      FPSDisplay.text = string.Empty;
    }

    public void Start()
    {
      Run.RunInitialized += HandleRunInitialized;
      Player.EnteringSegment += HandleEnteringSegment;
    }

    private void HandleEnteringSegment(object sender, ValueArgs<Segment> args)
    {
      SegmentNameDisplay.text = args.Target.name;

      var layout = Run.GetComponent<LevelLayoutManager>();
      SegmentCountDisplay.text = string.Format("{0}/{1}", layout.CurrentSegmentIndex, layout.LayoutTemplate.Count);
    }
    private void HandleRunInitialized(object sender, EventArgs args)
    {
      var funnel = Run.GetComponent<LevelFunnelManager>();
      LevelNameDisplay.text = string.Format("{0}", funnel.LevelList.name);

      var layout = Run.GetComponent<LevelLayoutManager>();
      // Assumes LayoutTemplate has at least one entry; the count starts at 1 because the first
      // segment is shown.
      SegmentNameDisplay.text = layout.LayoutTemplate[0].name;
      SegmentCountDisplay.text = string.Format("1/{0}", layout.LayoutTemplate.Count);
    }

    public void Update()
    {
      // Exponential moving average with factor 0.1. With DeltaTime 0.016 and a 0.026 frame it
      // becomes 0.017. Unscaled time keeps time scale changes out of the reading.
      DeltaTime += (Time.unscaledDeltaTime - DeltaTime) * 0.1f;
    }

    public void LateUpdate()
    {
      float msec = DeltaTime * 1000f;
      float fps = 1.0f / DeltaTime;
      // Argument {1} is fps with no decimals and {0} is ms with one. DeltaTime 0.02 shows "50fps"
      // over "[20.0ms]".
      FPSDisplay.text = string.Format("{1:0.}fps\n[{0:0.0}ms]", msec, fps);
    }
  }
}
