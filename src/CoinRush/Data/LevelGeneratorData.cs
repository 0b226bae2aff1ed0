/*
 * Builds a random ordered list of segment prefabs for one level. The length comes from
 * SegmentCount. Each slot rolls a weighted package and pulls a segment from that package's cloned
 * list, preferring segments absent from PreviousSequence. Packages are drained as segments are
 * pulled; an empty one is refilled with a new copy of the matching sorted package's list. The
 * result is stored as PreviousSequence for the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoinRush.Extensions;
using CoinRush.Utilities;
using HyperCasual.Core.Data;
using HyperCasual.Extensions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CoinRush.Data
{
  [Serializable]
  public class LevelGeneratorData
  {
    /// <summary>
    /// LevelListData picks the first generator whose LevelEnd is at or above the requested level.
    /// </summary>
    public int LevelEnd;
    public RandomInt SegmentCount;
    public List<LevelSegmentListData> Packages;

    public List<GameObject> PreviousSequence { get; private set; }

    public List<GameObject> GenerateSequence()
    {
      Debug.LogFormat("LevelGeneratorData::Generating Sequence");
      var count = SegmentCount.GetRandom();
      var sequence = new List<GameObject>(count);

      // Create a duplicate of the data so we don't have collide with the original segment list.
      var sortedPackages = Packages.GetSortedClone();

      // Create isolated copy of packages since we are pulling some from it during generation.
      var finalPackages = GenerateFinalPackages(sortedPackages);

      while (sequence.Count < count)
      {
        var segmentList = GetSegmentList(finalPackages, sortedPackages);
        sequence.Add(GetRandomSegment(segmentList, 0));
      }

      // Keeps a copy, so later edits to the returned list leave the history unchanged.
      PreviousSequence = sequence.ToList();

      return sequence;
    }

    GameObject GetRandomSegment(SegmentListData segment_list, int step)
    {
      // step counts failed tries. Once it reaches the list size, or there is no previous sequence,
      // any random segment is taken. With three segments all used last time, the fourth call falls
      // back.
      if (step >= segment_list.Segments.Count || PreviousSequence.IsNullOrEmpty())
      {
        return segment_list.Segments.PopRandom();
      }

      // Tries are random and may repeat an index, so a fresh segment can still be missed before
      // the fallback.
      var index = segment_list.Segments.GetRandomIndex();
      if (!PreviousSequence.Contains(segment_list.Segments[index]))
      {
        return segment_list.Segments.Pop(index);
      }

      return GetRandomSegment(segment_list, step + 1);
    }

    SegmentListData GetSegmentList(List<LevelSegmentListData> final_packages, List<LevelSegmentListData> sorted_packages)
    {
      // The roll is 0 to 100 against cumulative weights. With packages weighted 30 and 70, a roll
      // of 45 picks the second.
      var roll = Random.Range(0f, 1f) * 100;
      var package = final_packages.GetPackage((int)roll);

      if (!package.Target.Segments.IsEmpty())
      {
        return package.Target;
      }

      var index = final_packages.IndexOf(package);
      // final_packages was cloned from sorted_packages in the same order, so the index matches its
      // source package.
      var reference = sorted_packages[index];

      package.Target = InstantiateData.Perform(reference.Target);

      return package.Target;
    }

    static List<LevelSegmentListData> GenerateFinalPackages(List<LevelSegmentListData> sorted_packages)
    {
      List<LevelSegmentListData> final_packages = new List<LevelSegmentListData>(sorted_packages.Count);

      for (int i = 0; i < sorted_packages.Count; i++)
      {
        final_packages.Add(sorted_packages[i].GetClone());
      }

      return final_packages;
    }
  }
}
