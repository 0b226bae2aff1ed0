/*
 * Builds a fresh dictionary holding the current level for each event, adds the mission name for
 * MissionStarted only, and hands it to LogDNA.Send under the event's name.
 */
using System.Collections.Generic;
using CoinRush.Data;
using TabTale.Plugins.PSDK;

namespace CoinRush.Logging
{
  /// <summary>
  /// Sends the mission analytics events, each tagged with the current level.
  /// </summary>
  public static class SendDeltaEvent
  {
    public static void MissionStarted(string missionName)
    {
      var data = LevelData();
      data["missionName"] = missionName;
      LogDNA.Send("MissionStarted", data);
    }

    public static void MissionFailed()
    {
      LogDNA.Send("MissionFailed", LevelData());
    }

    public static void MissionCompleted()
    {
      LogDNA.Send("MissionCompleted", LevelData());
    }

    private static Dictionary<string, object> LevelData()
    {
      // A new dictionary is made on each call, so missionName added for one event never appears in
      // another.
      return new Dictionary<string, object> { ["level"] = GamePrefs.GetCurrentLevel() };
    }
  }
}
