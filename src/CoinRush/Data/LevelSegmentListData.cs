/*
 * Pairs a weight with a segment list asset. GetClone copies that asset through
 * InstantiateData.Perform, so pulling segments from the clone leaves the original intact.
 * CompareTo orders packages by Weight.
 */
using System;
using CoinRush.Utilities;
using UnityEngine;

namespace CoinRush.Data
{
  [Serializable]
  public class LevelSegmentListData : IComparable
  {
    public int Weight;
    public SegmentListData Target;

    public LevelSegmentListData GetClone()
    {
      var clone = new LevelSegmentListData();
      clone.Weight = Weight;
      clone.Target = InstantiateData.Perform(Target);
    
      return clone;
    }

    public int CompareTo(object other)
    {
      // A non-null package sorts after null; any other type throws.
      if (other == null) return 1;

      LevelSegmentListData package = other as LevelSegmentListData;
      if (package != null) return Weight.CompareTo(package.Weight);
      else throw new System.ArgumentException("Other object is not a LevelSegmentListData instance");
    }
  }
}
