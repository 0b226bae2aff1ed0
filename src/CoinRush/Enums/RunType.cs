/*
 * The two run modes a game can be in: Levels or Endless.
 */
namespace CoinRush.Enums
{
  public enum RunType
  {
    Levels,
    Endless
  }
}
