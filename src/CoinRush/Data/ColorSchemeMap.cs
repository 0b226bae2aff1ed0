/*
 * Picks a color scheme for each level. A level below the count of LevelForcedSchemes gets that
 * list's entry directly. Later levels draw from a queue that holds every AvailableSchemes index,
 * so no scheme repeats until the queue empties and is rebuilt.
 */
using System.Collections.Generic;
using CoinRush.Extensions;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Data
{
  [CreateAssetMenu(fileName = "ColorSchemeMap.asset", menuName = "[Coin Rush]/Color Scheme Map")]
  public class ColorSchemeMap : ScriptableObject
  {
    public List<ColorSchemeData> AvailableSchemes;
    public List<ColorSchemeData> LevelForcedSchemes;

    /// <summary>
    /// Private, unserialized queue of scheme indexes; it is created lazily and refilled only when
    /// empty.
    /// </summary>
    List<int> _index_list;

    public ColorSchemeData GetScheme(int level)
    {
      // Have forced schemes on the early levels so we can easily test colors.
      if (LevelForcedSchemes.Count > level)
      {
        return LevelForcedSchemes[level];
      }

      RefreshIndexList();
      return AvailableSchemes[_index_list.PopFirst()];
    }

    void RefreshIndexList()
    {
      if (_index_list == null)
      {
        _index_list = new List<int>();
      }

      if (_index_list.Count > 0)
      {
        return;
      }

      var potential = GeneratePotentialIndexes();

      // Moves every candidate index into the queue in the order PopRandom yields them.
      while (!potential.IsEmpty())
      {
        _index_list.Add(potential.PopRandom());
      }
    }

    List<int> GeneratePotentialIndexes()
    {
      List<int> potential = new List<int>();

      for (int i = 0; i < AvailableSchemes.Count; i++)
      {
        potential.Add(i);
      }

      return potential;
    }
  }
}
