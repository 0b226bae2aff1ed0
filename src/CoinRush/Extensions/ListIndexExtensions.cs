/*
 * Returns a random index from 0 to Count-1 using Unity's exclusive upper bound for ints. A null or
 * empty list gives -1.
 */
using System.Collections.Generic;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class ListIndexExtensions
  {

    public static int GetRandomIndex<T>(this List<T> list)
    {
      if (list.IsNullOrEmpty())
      {
        return -1;
      }

      return Random.Range(0, list.Count);
    }
  }
}
