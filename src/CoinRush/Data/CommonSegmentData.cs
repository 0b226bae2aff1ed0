/*
 * Asset naming the shared segment prefabs for a new run, a continued run, the end and a revival,
 * plus the coin's start position.
 */
using UnityEngine;

namespace CoinRush.Data
{
	[CreateAssetMenu(fileName = "CommonSegments.asset", menuName = "[Coin Rush]/Common Segments", order = -10)]
  public class CommonSegmentData : ScriptableObject
  {
    public Vector3 CoinStartPosition;
    public GameObject StartNewRun;
    public GameObject StartContinueRun;
    public GameObject End;
    public GameObject Revive;
  }
}
