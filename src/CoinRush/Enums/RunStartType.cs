namespace CoinRush.Enums
{
  /// <summary>
  /// How a run begins: a new level, a retry of the same layout, or a revive mid-level.
  /// </summary>
  public enum RunStartType
  {
    New,
    Retry,
    Revive
  }
}
