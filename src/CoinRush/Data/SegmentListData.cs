/*
 * Asset holding the segment prefabs that level generation draws from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoinRush.Data
{
  [CreateAssetMenu(fileName = "SegmentList", menuName = "[Coin Rush]/Segment List Data")]
  public class SegmentListData : ScriptableObject
  {
    public List<GameObject> Segments;
  }
}
