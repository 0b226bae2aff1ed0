namespace CoinRush.Enums
{
  /// <summary>
  /// Progress of an interstitial ad that a run waits on.
  /// </summary>
  public enum AddState
  {
    Loading,
    Shown
  }
}
