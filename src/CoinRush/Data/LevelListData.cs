/*
 * Asset holding the current and highest completed level, saved through GamePrefs, and mapping
 * level numbers to generators by LevelEnd. Initialize loads the saved values and returns the asset
 * for chaining. Until it runs, the fields keep whatever the asset holds.
 */
using System.Collections.Generic;
using CoinRush.Extensions;
using HyperCasual.Extensions;
using UnityEngine;
using Random = System.Random;

namespace CoinRush.Data
{
  [CreateAssetMenu(fileName = "LevelList", menuName = "[Coin Rush]/Level List Data")]
  public class LevelListData : ScriptableObject
  {
    public int CurrentLevel;
    public int HighestCompleted;
    public List<LevelGeneratorData> Levels;

    public void IncrementLevel()
    {
      Debug.LogFormat("LevelListData::Incrementing Level::{0} --> {1}", CurrentLevel, CalculateNextLevel());
      CurrentLevel = CalculateNextLevel();
      GamePrefs.SetCurrentLevel(CurrentLevel);
    }

    public void UpdateHighestReached()
    {
      Debug.LogFormat("LevelListData::Updating Highest Reached::{0} --> {1}", HighestCompleted, CurrentLevel);
      // Only raises the record; replaying an earlier level leaves it unchanged.
      if (CurrentLevel <= HighestCompleted) return;

      HighestCompleted = CurrentLevel;
      GamePrefs.SetHighestCompletedLevel(HighestCompleted);
    }

    public LevelGeneratorData GetCurrentGenerator()
    {
      Debug.LogFormat("LevelListData::Getting Current Generator", CurrentLevel);
      return GetGenerator(CurrentLevel);
    }

    public LevelGeneratorData GetGenerator(int level)
    {
      Debug.LogFormat("LevelListData::Getting Generator::Level::{0}", level);

      for (int i = 0; i < Levels.Count; i++)
      {
        var check = Levels[i];
        // Expects Levels in ascending LevelEnd order. With LevelEnd values 4 and 9, level 6 picks
        // the second entry.
        if (check.LevelEnd >= level)
        {
          return check;
        }
      }

      // Levels above every LevelEnd reuse the last generator. Validate ensures Levels isn't empty.
      return Levels.GetLast();
    }

    public LevelListData Initialize()
    {
      Debug.LogFormat("LevelListData::Initializing::{0}", name);
      CurrentLevel = GamePrefs.GetCurrentLevel();
      HighestCompleted = GamePrefs.GetHighestCompletedLevel();

      return this;
    }
    private int CalculateNextLevel()
    {
      return CurrentLevel + 1;
    }
  }
}
