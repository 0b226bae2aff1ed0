/*
 * Switches the level optimization config between the A and B funnels and labels the button to
 * match; OnEnable first reloads the local flag from the config, so a toggle starts from the
 * current state.
 */
using CoinRush.Components.ABTest;
using UnityEngine;
using UnityEngine.UI;

public class ToggleAB : MonoBehaviour
{
    public Button Button;

    private bool abTestActive;

    public void Toggle() {
        abTestActive = !abTestActive;
        LevelOptimizationConfig.instance.SetBTest(abTestActive);
        Button.GetComponentInChildren<Text>().text = abTestActive ? "B Funnel" : "A Funnel";
    }

    public void OnEnable() {
        abTestActive = LevelOptimizationConfig.instance.IsABTestActive();
        Button.GetComponentInChildren<Text>().text = abTestActive ?  "B Funnel" : "A Funnel";
    }
}
