// Stand-in for UnityEngine.SceneManagement: scenes built by the builders the host registers, single and additive loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public bool isLoaded { get; internal set; }
    }

    public class SceneManager
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> loaded = new List<string>();
        static readonly List<Action> pendingLoads = new List<Action>();
        static string building;

        internal static string ActiveSceneName { get; private set; }

        internal static string CurrentSceneForNewObjects => building ?? ActiveSceneName ?? "Untitled";

        /// <summary>The host's part: what a scene holds, built when it loads.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static IReadOnlyList<string> LoadedScenes => loaded;

        internal static void Reset()
        {
            builders.Clear();
            loaded.Clear();
            pendingLoads.Clear();
            building = null;
            ActiveSceneName = null;
        }

        public static Scene GetSceneByName(string name) => new Scene { isLoaded = loaded.Contains(name) };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pendingLoads.Add(() =>
            {
                Load(sceneName, mode);
                op.Finish();
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // Unity does not unload the only loaded scene, whereas this stub unloads the last one
            // too and the active scene name becomes null.
            pendingLoads.Add(() =>
            {
                DestroyScene(sceneName);
                loaded.Remove(sceneName);
                if (ActiveSceneName == sceneName) ActiveSceneName = loaded.FirstOrDefault();
                op.Finish();
            });
            return op;
        }

        internal static void ProcessPending()
        {
            List<Action> list = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (Action a in list) a();
        }

        static void DestroyScene(string sceneName)
        {
            foreach (GameObject go in GameObject.all.ToList())
                if (!go.destroyed && go.transform.parent == null && go.sceneName == sceneName) go.DestroyNow();
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (string s in loaded.ToList()) DestroyScene(s);
                loaded.Clear();
                ActiveSceneName = sceneName;
            }
            loaded.Add(sceneName);
            Debug.Log("Scene loaded: " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            // In this stub, an unregistered name still loads as an empty scene, whereas Unity logs
            // an error and loads nothing for a scene missing from the build.
            if (!builders.TryGetValue(sceneName, out Action build)) return;
            building = sceneName;
            try
            {
                using (PlayerLoop.Defer()) build();
            }
            finally
            {
                building = null;
            }
        }
    }
}
