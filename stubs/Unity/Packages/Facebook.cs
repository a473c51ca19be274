// Stand-in for the Facebook SDK (Facebook.Unity): app events can't be sent, so LogAppEvent logs each one.
namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent)
        {
            UnityEngine.Debug.Log("FB.LogAppEvent: " + logEvent);
        }
    }
}
