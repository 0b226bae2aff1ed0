/*
 * Stores game progress in PlayerPrefs under fixed keys: the camera rig index, current level,
 * highest completed level and an FTUE value. Getters pass 0 as the fallback to GetPrefs.Int.
 * Setters call PlayerPrefs.SetInt without saving explicitly.
 */
using UnityEngine;
using CoinRush.Utilities;

namespace CoinRush.Data
{
	public static class GamePrefs
	{
    /// <summary>
    /// Renaming these keys would orphan values players have already saved.
    /// </summary>
    public const string LevelCamera = "level_camera";
    public const string CurrentLevel = "current_level";
    public const string HighestCompleted = "highest_completed_level";
    public const string FTUE = "ftue";
    public static void SetFTUE(int index)
    {
      PlayerPrefs.SetInt(FTUE, index);
    }

    public static int GetFTUE()
    {
      return Utilities.GetPrefs.Int(FTUE, 0);
    }
    public static int GetLevelCamera()
    {
      return GetPrefs.Int(LevelCamera, 0);
    }
    public static int GetCurrentLevel()
    {
      return GetPrefs.Int(CurrentLevel, 0);
    }
    public static int GetHighestCompletedLevel()
    {
      return GetPrefs.Int(HighestCompleted, 0);
    }
    public static void SetLevelCamera(int index)
    {
      PlayerPrefs.SetInt(LevelCamera, index);
    }
    public static void SetCurrentLevel(int index)
    {
      PlayerPrefs.SetInt(CurrentLevel, index);
    }
    public static void SetHighestCompletedLevel(int index)
    {
      PlayerPrefs.SetInt(HighestCompleted, index);
    }
  }
}
