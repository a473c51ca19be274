// Stand-in for the Facebook SDK (Facebook.Unity): app events can't be sent, so LogAppEvent records and logs each one.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Every logged app event, oldest first (host/test).</summary>
        public static readonly List<(string name, float? value, Dictionary<string, object> parameters)> loggedEvents = new List<(string name, float? value, Dictionary<string, object> parameters)>();

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            loggedEvents.Add((logEvent, valueToSum, parameters));
            UnityEngine.Debug.Log("FB.LogAppEvent: " + logEvent + (valueToSum.HasValue ? " value=" + valueToSum : "")
                + (parameters == null ? "" : string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value))));
        }
    }
}
