// Stand-in for the Firebase SDK (Firebase.*): Analytics can't be reached, so LogEvent records and logs each event; the other namespaces are only imported.
using System.Collections.Generic;
using System.Linq;

namespace Firebase
{
    internal static class Unused { }
}

namespace Firebase.Extensions
{
    internal static class Unused { }
}

namespace Firebase.Messaging
{
    internal static class Unused { }
}

namespace Firebase.DynamicLinks
{
    internal static class Unused { }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every logged event with its parameters, oldest first (host/test).</summary>
        public static readonly List<(string name, Parameter[] parameters)> loggedEvents = new List<(string name, Parameter[] parameters)>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            loggedEvents.Add((name, parameters));
            UnityEngine.Debug.Log("FirebaseAnalytics.LogEvent: " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
        }
    }
}
