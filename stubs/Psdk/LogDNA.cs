// Stands in for the game maker's ad/billing/analytics SDK: the event logger. Each event is recorded
// in Sent and printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public static class LogDNA
    {
        public static readonly List<(string name, Dictionary<string, object> data)> Sent = new List<(string name, Dictionary<string, object> data)>();

        public static void Send(string name, Dictionary<string, object> data)
        {
            Sent.Add((name, data));
            var fields = data == null ? "" : string.Join(", ", data.Select(pair => $"{pair.Key}={pair.Value}"));
            Debug.Log($"LogDNA::Send::{name} {{{fields}}}");
        }
    }
}
