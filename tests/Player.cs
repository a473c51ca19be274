using System;
using System.IO;
using System.Linq;
using GameServer;
using Lean.Localization;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh player for each test: its own persistentDataPath, no objects, no scenes, the clock at zero.</summary>
    public abstract class PlayerTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected WebApplication server;

        protected PlayerTest()
        {
            Environment.SetEnvironmentVariable("UNITY_QUIET_LOG", "1");
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
            PlayerLoop.Reset();
            // The app's language is the package's static state, so each test starts from the default.
            LeanLocalization.CurrentLanguage = "Vietnamese";
        }

        public virtual void Dispose()
        {
            server?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            PlayerLoop.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        /// <summary>The game server stand-in on this loopback port (0: a free one), the app's hosts sent to it.</summary>
        protected int StartServer(int port = 0)
        {
            server = GameServerHost.Start("http://127.0.0.1:" + port);
            return PointHosts(new Uri(server.Urls.First()).Port);
        }

        protected static int PointHosts(int port)
        {
            Environment.SetEnvironmentVariable("UNITY_HOSTS", string.Join(";",
                new[] { "api", "static", "kid", "service", "accounts" }.Select(h => h + ".example=127.0.0.1:" + port)));
            return port;
        }

        /// <summary>An object under parent with one component, as a scene or prefab would hold it.</summary>
        protected static T Make<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        protected static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        protected static TMP_Text Label(string name, Transform parent) => Make<TextMeshProUGUI>(name, parent);

        protected static Button Btn(string name, Transform parent) => Make<Button>(name, parent);
    }
}
