/*
 * Runs the app's startup path. LoadSplash registers the splash, onboarding and Home scenes plus
 * the popup, spinner and banner prefabs, then loads SplashScene; each test advances frames until a
 * scene loads or a dialog opens. The constructor resets static flags that would otherwise carry
 * over between tests in one process, and Dispose fails the test if any script threw. What is saved
 * in PlayerPrefs and whether the server answers decide the route checked: no user ends in
 * FirstScene, a stale token on its last page, a valid token at the banner and then Home, and no
 * server at a retry dialog.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Firebase.Analytics;
using Lean.Localization;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>SplashScene as the player builds it, the language picker, the onboarding pages.</summary>
    public class StartupTests : PlayerTest
    {
        OnBoardingForm onboarding;

        public StartupTests()
        {
            SplashController.isDoneBanner = false;
            SplashSceneVariables.isSetLanguage = SplashSceneVariables.loadedTimes = false;
            PopupManager.showingDialog = false;
            FirebaseAnalytics.loggedEvents.Clear();
        }

        public override void Dispose()
        {
            // Copied before base.Dispose and asserted after it, so teardown runs even when the
            // check fails.
            var thrown = PlayerLoop.exceptions.ToList();
            base.Dispose();
            Assert.Empty(thrown);
        }

        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        /// <summary>
        /// SoundManager is given both audio sources so it can play effects and music.
        /// </summary>
        static void Keepers()
        {
            Make<APIRequest>("APIRequest");
            Make<UsingFirebaseAnalytic>("UsingFirebaseAnalytic");
            SoundManager sound = Make<SoundManager>("SoundManager");
            sound.fxSource = sound.gameObject.AddComponent<AudioSource>();
            sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        }

        /// <summary>SplashScene with its banner prefab and canvas, the popup root and prefabs, the objects kept alive; FirstScene holds the onboarding pages.</summary>
        void LoadSplash()
        {
            // The prefabs are made outside Build, and their components are added inside it.
            GameObject banner = GameObject.NewPrefab("PanelBanner"), popup = GameObject.NewPrefab("PopupManager"), loading = GameObject.NewPrefab("CircleLoading");
            PlayerLoop.Build(() =>
            {
                banner.AddComponent<PanelBanner>();
                var p = popup.AddComponent<PopupManager>();
                p.background = Child("Background", popup.transform);
                p.okDialogObject = Child("Ok", popup.transform);
                p.yesNoDialogObject = Child("YesNo", popup.transform);
                p.FailImg = Child("Fail", popup.transform);
                p.TrueImg = Child("True", popup.transform);
                p.okLabel = Label("Ok", popup.transform);
                p.yesLabel = Label("Yes", popup.transform);
                p.noLabel = Label("No", popup.transform);
                p.dialogTitle = new[] { Label("Title", popup.transform) };
                p.dialogText = new[] { Label("Text", popup.transform) };
                loading.AddComponent<WaitingCycle>().load = Child("Load", loading.transform);
            });
            Resources.Register("PopupManager", popup);
            Resources.Register("CircleLoading", loading);
            SceneManager.Register("SplashScene", () =>
            {
                SplashController splash = Make<SplashController>("Canvas");
                splash.CanvasTranform = splash.transform;
                splash.PanelBanner = banner;
                new GameObject("PopupCanvas") { tag = "PopupRoot" };
                Keepers();
            });
            SceneManager.Register("FirstScene", () =>
            {
                new GameObject("PopupCanvas") { tag = "PopupRoot" };
                onboarding = Make<OnBoardingForm>("Onboarding");
                onboarding.HScr = Make<HorizontalScrollSnap>("Pages", onboarding.transform);
                onboarding.HScr.content = Child("Content", onboarding.HScr.transform).transform;
                // Three onboarding pages, so the last page has index 2.
                for (int i = 0; i < 3; i++) Child("Page" + i, onboarding.HScr.content);
                onboarding.btnHocThuMienPhi = Child("Trial", onboarding.transform);
                onboarding.btnLogin = Child("Login", onboarding.transform);
                onboarding.btnTiepTheo = Child("Next", onboarding.transform);
            });
            SceneManager.Register("Home", () => new GameObject("PopupCanvas") { tag = "PopupRoot" });
            SceneManager.LoadScene("SplashScene");
        }

        [Fact]
        public void NoSavedUserFetchesConfigAndOpensFirstScene()
        {
            StartServer();
            LoadSplash();
            Assert.True(PlayerLoop.RunUntil(() => Loaded("FirstScene"), 30));
            // The config value comes from the server's reply.
            Assert.Contains(APIRequest.instance.dataConfig.data.configs, c => c.key == "API_LESSON_LIMIT_NEW" && c.value == "2");
            Assert.Equal("Vietnamese", LeanLocalization.CurrentLanguage);
            Assert.False(Loaded("Home"));
            // Off Android the Java bridge, which throws there, is not reached.
            Assert.DoesNotContain(Debug.lines, l => l.StartsWith("new AndroidJavaObject"));
        }

        [Fact]
        public void ConfirmingEnglishSwitchesSavesAndRestartsTheSound()
        {
            AudioClip vietnamese = AudioClip.Create("vi", 100, 1, 100, false), english = AudioClip.Create("en", 100, 1, 100, false);
            Resources.Register("Sounds/Vietnamese/nhap_sdt", vietnamese);
            Resources.Register("Sounds/English/nhap_sdt", english);
            LanguagesController picker = null;
            SceneManager.Register("SplashScene", () =>
            {
                Keepers();
                picker = Make<LanguagesController>("PanelLanguage");
                picker.toggle_VN = Make<Toggle>("VN", picker.transform);
                picker.toggle_EN = Make<Toggle>("EN", picker.transform);
            });
            SceneManager.LoadScene("SplashScene");
            // Two frames let the picker read the current language and set its toggles.
            PlayerLoop.RunFrames(2);
            Assert.True(picker.toggle_VN.isOn);
            Assert.False(picker.toggle_EN.isOn);
            SoundManager sound = SoundManager.instance;
            // NHAP_SDT loads from the current language's folder under Sounds.
            sound.PlayFxSound(sound.NHAP_SDT);
            Assert.Same(vietnamese, sound.fxSource.clip);

            picker.SetCurrentLanguage("English");
            picker.SetLanguageByString();
            PlayerLoop.Frame();
            Assert.Equal("English", LeanLocalization.CurrentLanguage);
            Assert.Equal("English", FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE));
            Assert.True(SplashSceneVariables.isSetLanguage);
            // Confirming destroys the picker, and Unity's == reports a destroyed object as null.
            Assert.True(picker == null);
            sound.PlayFxSound(sound.NHAP_SDT);
            Assert.Same(english, sound.fxSource.clip);
        }

        [Fact]
        public void FailedTokenOpensTheLastPageAndNextMovesAPage()
        {
            StartServer();
            // An id paired with a token the server rejects.
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, 1);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, "stale");
            LoadSplash();
            Assert.True(PlayerLoop.RunUntil(() => Loaded("FirstScene"), 30));
            PlayerLoop.Frame();
            Assert.True(APIRequest.instance.isFailedValidateToken);
            // A failed token opens the last page, index 2, where the trial and login buttons show
            // and next is hidden.
            Assert.Equal(2, onboarding.HScr.CurrentPage);
            Assert.True(onboarding.btnHocThuMienPhi.activeSelf && onboarding.btnLogin.activeSelf);
            Assert.False(onboarding.btnTiepTheo.activeSelf);

            onboarding.HScr.ChangePage(0);
            onboarding.DragTiepTheo();
            // From page 0, next moves one page to index 1 and logs step2 to analytics.
            onboarding.TiepTheo();
            Assert.Equal(1, onboarding.HScr.CurrentPage);
            Assert.True(onboarding.btnTiepTheo.activeSelf);
            Assert.False(onboarding.btnLogin.activeSelf);
            var (name, parameters) = FirebaseAnalytics.loggedEvents.Last();
            Assert.Equal("onboarding_view", name);
            Assert.Equal("step2", parameters.Single().Value);
        }

        [Fact]
        public void SavedValidUserSeesTheBannerThenHomeOnceItIsClosed()
        {
            StartServer();
            GameServer.User kid = GameServer.GameServerHost.Store.ByName("kid01");
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, kid.id);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, kid.token);
            LoadSplash();
            Assert.True(PlayerLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<PanelBanner>() != null, 30));
            Assert.Equal(kid.id, APIRequest.instance.userInfo.info.id);
            // Five more units of frames show that the banner holds the app on the splash scene
            // until it is closed.
            PlayerLoop.RunUntil(() => false, 5);
            Assert.False(Loaded("Home") || Loaded("FirstScene"));

            UnityEngine.Object.FindObjectOfType<PanelBanner>().Close();
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Home"), 5));
            Assert.False(APIRequest.instance.isFailedValidateToken);
        }

        [Fact]
        public void UnreachableServerShowsRetryWhoseButtonTriesAgain()
        {
            // Port 0 gets a free port; the listener is stopped at once, so nothing answers there.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = PointHosts(((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            LoadSplash();
            Assert.True(PlayerLoop.RunUntil(() => PopupManager.showingDialog, 30));
            PopupManager popup = PopupManager.Instance;
            Assert.Equal(LeanLocalization.GetTranslationText("message/retryConnection"), popup.dialogText[0].text);
            Assert.Equal(LeanLocalization.GetTranslationText("common/retry"), popup.okLabel.text);
            PlayerLoop.RunUntil(() => false, 5);
            Assert.False(Loaded("FirstScene"));

            // The server starts on that same port, so the retry reaches it.
            StartServer(port);
            popup.DismissDialog(true);
            Assert.True(PlayerLoop.RunUntil(() => Loaded("FirstScene"), 30));
            Assert.NotEmpty(APIRequest.instance.dataConfig.data.configs);
        }
    }
}
