// The start: plays Unity player's part for the app's first scene, SplashScene, with the game server stand-in running in-process.
using System;
using System.Linq;
using GameServer;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Example
{
    /// <summary>
    /// Returns 0 once FirstScene or Home is loaded within 120 s of player time, and 1 otherwise;
    /// the server is stopped in both cases.
    /// </summary>
    public static int Main()
    {
        // Port 0 leaves the choice of port to the system, so the address is read back from Urls
        // below rather than assumed.
        WebApplication server = GameServerHost.Start("http://127.0.0.1:0");
        // Authority keeps the host and port without the scheme.
        string address = new Uri(server.Urls.First()).Authority;
        Console.WriteLine("Game server stand-in on " + address);
        // Each listed host name is paired with this one address as name=authority, and the pairs
        // are joined with ';'.
        Environment.SetEnvironmentVariable("UNITY_HOSTS", string.Join(";",
            new[] { "api.example", "static.example", "kid.example", "service.example", "accounts.example" }.Select(h => h + "=" + address)));

        PlayerLoop.Reset();
        // Prefabs are built first because the splash builder below hands the banner to
        // SplashController.
        BuildPrefabs(out GameObject banner);
        SceneManager.Register("SplashScene", () =>
        {
            var canvas = new GameObject("Canvas");
            var splash = canvas.AddComponent<SplashController>();
            splash.CanvasTranform = canvas.transform;
            splash.PanelBanner = banner;
            // The tagged popup root is what HomeManager.CallbackListGame finds with
            // FindGameObjectWithTag to parent its popup.
            PopupRoot();
            // Kept alive from here for the whole run.
            new GameObject("APIRequest").AddComponent<APIRequest>();
            new GameObject("UsingFirebaseAnalytic").AddComponent<UsingFirebaseAnalytic>();
            var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
            // fxSource and musicSource get separate AudioSource components on the same object.
            sound.fxSource = sound.gameObject.AddComponent<AudioSource>();
            sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        });
        // The next scenes hold only what the splash still looks up after loading them: the popup root.
        SceneManager.Register("FirstScene", PopupRoot);
        SceneManager.Register("Home", PopupRoot);

        SceneManager.LoadScene("SplashScene");
        // Waits for either follow-up scene to appear in LoadedScenes, with 120 s of player time as
        // the limit.
        bool movedOn = PlayerLoop.RunUntil(() => SceneManager.LoadedScenes.Any(s => s == "FirstScene" || s == "Home"), 120f);
        Console.WriteLine(movedOn
            ? "Moved on to " + SceneManager.LoadedScenes.Last() + " after " + Time.frameCount + " frames (" + Time.time.ToString("0.0") + " s of player time)."
            : "Still in SplashScene after " + Time.time.ToString("0") + " s of player time.");
        server.StopAsync().Wait();
        return movedOn ? 0 : 1;
    }

    /// <summary>What the app loads by name: the banner, the dialog and the spinner.</summary>
    static void BuildPrefabs(out GameObject banner)
    {
        // The banner goes back through out for PanelBanner; the other two prefabs are reached only
        // by name.
        banner = GameObject.NewPrefab("PanelBanner");
        banner.AddComponent<PanelBanner>();
        GameObject popup = GameObject.NewPrefab("PopupManager");
        GameObject loading = GameObject.NewPrefab("CircleLoading");
        PlayerLoop.Build(() =>
        {
            // Each part is a child named like its field: the labels sit under their own dialog
            // objects, and the title and text sit under the popup itself.
            var p = popup.AddComponent<PopupManager>();
            p.background = Child("Background", popup);
            p.okDialogObject = Child("OkDialog", popup);
            p.yesNoDialogObject = Child("YesNoDialog", popup);
            p.FailImg = Child("FailImg", popup);
            p.TrueImg = Child("TrueImg", popup);
            p.okLabel = Child("OkLabel", p.okDialogObject).AddComponent<TextMeshProUGUI>();
            p.yesLabel = Child("YesLabel", p.yesNoDialogObject).AddComponent<TextMeshProUGUI>();
            p.noLabel = Child("NoLabel", p.yesNoDialogObject).AddComponent<TextMeshProUGUI>();
            p.dialogTitle = new TMP_Text[] { Child("Title", popup).AddComponent<TextMeshProUGUI>() };
            p.dialogText = new TMP_Text[] { Child("Text", popup).AddComponent<TextMeshProUGUI>() };
            loading.AddComponent<WaitingCycle>().load = Child("Load", loading);
        });
        // Registered under the names the app passes to load them.
        Resources.Register("PopupManager", popup);
        Resources.Register("CircleLoading", loading);
    }

    static void PopupRoot()
    {
        new GameObject("PopupCanvas") { tag = "PopupRoot" };
    }

    /// <summary>
    /// Creates an empty named object under parent's transform; passing a child as parent nests
    /// deeper.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }
}
