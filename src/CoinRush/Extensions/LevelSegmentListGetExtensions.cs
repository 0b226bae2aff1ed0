/*
 * Returns the first package whose running weight total reaches the roll. With weights 20, 30, 50
 * and roll 35, the totals are 20 and then 50, so the second package is picked. A roll above the
 * total logs a warning and returns the last package.
 */
using System.Collections.Generic;
using CoinRush.Data;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class LevelSegmentListGetExtensions
  {
    public static LevelSegmentListData GetPackage(this List<LevelSegmentListData> list, int roll)
    {
      int weight = 0;
      for (int i = 0; i < list.Count; i++)
      {
        weight += list[i].Weight;
        if (weight >= roll)
        {
          return list[i];
        }
      }

      Debug.LogWarningFormat("Given roll [{0}] exceeds list weights; returning last value", roll);
      return list.GetLast();
    }
  }
}
