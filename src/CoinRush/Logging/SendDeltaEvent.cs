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
      var data = new Dictionary<string, object>();
      data["level"] = GamePrefs.GetCurrentLevel();
      data["missionName"] = missionName;
      LogDNA.Send("MissionStarted", data);
    }

    public static void MissionFailed()
    {
      var data = new Dictionary<string, object>();
      data["level"] = GamePrefs.GetCurrentLevel();
      LogDNA.Send("MissionFailed", data);
    }

    public static void MissionCompleted()
    {
      var data = new Dictionary<string, object>();
      data["level"] = GamePrefs.GetCurrentLevel();
      LogDNA.Send("MissionCompleted", data);
    }
  }
}
