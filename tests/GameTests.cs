/*
 * Drives the app from Home into the Game scene against a game server started for each test,
 * checking downloads, file counts, playback order, pausing and scoring. The constructor signs a
 * user in and loads a scripted Home scene holding one part. BuildGame rebuilds the Game scene each
 * time it loads, which gives each load a new play controller. Open fills APIRequest's game list
 * and data dictionary as Home would, sets reachability and then calls CallbackListGame. The
 * PrepareSource tests skip Home and feed fetched data straight to the test-game loader. File
 * counts are waited for, then checked again after extra frames, so any late double counting would
 * show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game_1_Demo;
using GameServer;
using KKSpeech;
using Lean.Localization;
using Microsoft.AspNetCore.Builder;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
    /// <summary>A lesson part downloaded and played in the Game scene, the test-game loader, and their side paths.</summary>
    public class GameTests : PlayerTest
    {
        /// <summary>
        /// Assigned when the Home scene is built, so it follows each reload of Home.
        /// </summary>
        HomeManager home;
        Home_Part part;
        /// <summary>
        /// Reassigned by BuildGame whenever Game loads, so it points at the controller of the most
        /// recently built Game scene, which Playing reads.
        /// </summary>
        StatusManagerWhilePlayingGame play;

        /// <summary>
        /// xUnit runs this before every test on a fresh instance, so each test gets its own server,
        /// a signed-in user and Home loaded.
        /// </summary>
        public GameTests()
        {
            StartServer();
            SpeechRecognizer.SetAuthorizationStatus(AuthorizationStatus.Authorized);
            LeanLocalization.CurrentLanguage = "English";
            // Lesson 3 of unit 1, level 1, as Home_Lesson leaves them when it opens the lesson.
            (HomeManager.idLevel, HomeManager.idUnit, HomeManager.idLesson) = (1, 1, 3);
            Home();
        }

        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        /// <summary>
        /// By default the prefab is Untagged and active. The activity prefabs pass active false, so
        /// none of them shows before it is played.
        /// </summary>
        static GameObject Prefab(string name, string tag = "Untagged", bool active = true)
        {
            GameObject p = GameObject.NewPrefab(name);
            p.tag = tag;
            p.SetActive(active);
            return p;
        }

        /// <summary>kid01 signed in, then Home holding lesson 3's part 6 under PanelHome; Game built as the player builds it.</summary>
        void Home()
        {
            APIRequest api = null;
            // Made outside Build so that the same object can be handed to HomeManager when the
            // Home scene is built. Its PanelPopUpThongBaoUnLock instances are what the tests later
            // find under PopupRoot.
            GameObject notice = Prefab("Notice");
            PlayerLoop.Build(() =>
            {
                api = Make<APIRequest>("APIRequest");
                Make<UsingFirebaseAnalytic>("Analytics");
                SoundManager sound = Make<SoundManager>("Sound");
                sound.fxSource = sound.gameObject.AddComponent<AudioSource>();
                sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
                var unlock = notice.AddComponent<PanelPopUpThongBaoUnLock>();
                unlock.popUp1 = Child("PopUp1", notice.transform);
                unlock.popUp1.SetActive(false);
                unlock.textPopUp1 = Make<Text>("Text", notice.transform);
            });
            bool signedIn = false;
            // Sign-in succeeds when the callback's first value is 1, and the wait allows up to 30
            // player seconds for the server's reply.
            api.StartCoroutine(api.ApiLoginByUserNameAndPassword("kid01", "123456", "device", "", "", "", "", "", "", (r, m, n) => signedIn = r == 1));
            Assert.True(PlayerLoop.RunUntil(() => signedIn, 30));
            SceneManager.Register("Home", () =>
            {
                new GameObject("PopupCanvas") { tag = "PopupRoot" };
                home = Make<HomeManager>("HomeManager");
                home.productId = 0; // no roadmap: these tests start at the part
                home.PanelHome = Child("PanelHome", home.transform);
                home.Loadding1 = Child("Loading", home.transform);
                home.canvas2 = Child("Canvas2", home.transform);
                home.PanelAddStickerPrefab = Prefab("AddSticker");
                home.PanelPopUpPanelThongBao = notice;
                home.contentPart = Child("Parts", home.PanelHome.transform).transform;
                // The part is placed under contentPart inside PanelHome with id 6, which is the
                // part id the score is later recorded under.
                part = Make<Home_Part>("Part", home.contentPart);
                (part.idPart, part.partCode) = (6, "L1U01B03P02");
                part.ImgComplete = Child("Complete", part.transform);
                part.ImgComplete.SetActive(false);
                part.Star = Child("Star", part.transform);
                // Star keeps None at child 0 and Stars at child 1, the order the completion assert
                // indexes as GetChild(1).GetChild(2).
                Child("None", part.Star.transform);
                Transform stars = Child("Stars", part.Star.transform).transform;
                // The three star slots start hidden, and a score turns some of them on.
                for (int i = 0; i < 3; i++) Child("Star" + i, stars).SetActive(false);
                part.btnPart = Btn("Button", part.transform);
                part.PartVisible = Child("Hidden", part.transform);
            });
            SceneManager.Register("Game", BuildGame);
            // GamePlay is empty, because the tests only check that it gets loaded.
            SceneManager.Register("GamePlay", () => { });
            SceneManager.LoadScene("Home");
            PlayerLoop.RunFrames(2);
        }

        /// <summary>The Game scene: loader and loading panel on one canvas, the activity list with its prefabs by platform (1, 3, 7).</summary>
        void BuildGame()
        {
            // Seventeen empty slots indexed by platform id. Only slots 1, 3 and 7 get prefabs
            // here.
            var types = new List<GameObject>(new GameObject[17]);
            types[1] = Prefab("Game1", active: false);
            types[1].AddComponent<BindingDatasGame1>();
            types[3] = Prefab("KeoTha", active: false);
            types[3].AddComponent<GameKeoThaController>();
            // The video prefab is tagged Video and holds a VideoPlayer child, which the pause test
            // finds with GetComponentInChildren.
            types[7] = Prefab("Video", "Video", false);
            types[7].AddComponent<VideoGame>();
            Make<VideoPlayer>("Player", types[7].transform);
            var canvas = new GameObject("Canvas");
            var loading = canvas.AddComponent<LoadingPanelController>();
            canvas.AddComponent<LoadSingleGame>();
            PanelLoading panel = loading.panelLoading = Make<PanelLoading>("PanelLoading", canvas.transform);
            panel._slider = Make<Slider>("Slider", panel.transform);
            panel.FillFake = Make<Image>("Fill", panel.transform).gameObject;
            panel.Owl = Child("Owl", panel.transform);
            Make<SkeletonAnimation>("Skeleton", panel.Owl.transform);
            panel.PhiThuyen = Child("Ship", panel.transform);
            panel.PointTo = Child("To", panel.transform).transform;
            panel.PointFrom = Child("From", panel.transform).transform;
            panel.textLoading = Make<Text>("Percent", panel.transform);
            // The play controller and the loading controller refer to each other. gameRoot
            // receives the activities, and its child count is what Playing waits on.
            play = loading.gameplayController = Make<StatusManagerWhilePlayingGame>("Play", canvas.transform);
            play.loadingPanelController = loading;
            play.gameRoot = Child("Games", canvas.transform).transform;
            play.canvas_2 = Child("Canvas2", canvas.transform).transform;
            play.buttonPause = Btn("Pause", canvas.transform).gameObject;
            play.panelQuitPrefab = Prefab("PanelQuit", "PanelQuit");
            play.videoTexture = new RenderTexture(16, 16, 0);
            play.GameType = types;
        }

        /// <summary>Opens Game on these exercises as CallbackListGame does, their data fetched first.</summary>
        LoadSingleGame Open(bool online, params (int id, int platform)[] games) => Open(online, null, games);

        /// <summary>The same, with the fetched data changed by edit before the scene opens.</summary>
        LoadSingleGame Open(bool online, Action edit, params (int id, int platform)[] games)
        {
            APIRequest api = APIRequest.instance;
            // Cleared first so the wait below counts only this call's fetches. The ids must be
            // distinct, because the data is keyed by id and the wait compares the dictionary's
            // size with the number of games.
            api.dicData.Clear();
            api.dataListGame = new DataPartDetail();
            foreach (var g in games)
            {
                api.dataListGame.games.Add(new Games { id = g.id, platformId = g.platform });
                // The callback is ignored because the wait below watches dicData instead.
                api.StartCoroutine(api.ApiGetGameInfo(g.id, (id, ok) => { }));
            }
            Assert.True(PlayerLoop.RunUntil(() => api.dicData.Count == games.Length, 30));
            // The edit is applied to the fetched data before the scene opens, so the loader sees
            // the changed fields.
            edit?.Invoke();
            // Reachability is set only after fetching, so offline tests still receive their
            // exercise data and only the file downloads run offline.
            Application.SetInternetReachability(online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            // Passes true, which opens the Game scene for the list prepared above.
            home.CallbackListGame(true);
            Assert.True(PlayerLoop.RunUntil(() => Loaded("Game"), 5));
            return LoadSingleGame.instance;
        }

        /// <summary>
        /// Allows up to 60 player seconds for the newest Game scene's controller to hold count
        /// activities, that is, for loading to finish.
        /// </summary>
        bool Playing(int count) => PlayerLoop.RunUntil(() => play != null && play.gameRoot.childCount == count, 60);

        [Fact]
        public void APartTappedAtHomeIsDownloadedPlayedScoredAndShownComplete()
        {
            // Tapping the part fetches its list of three exercises and opens Game.
            part.OnclickPart();
            Assert.True(Playing(3));
            LoadSingleGame game = LoadSingleGame.instance;
            // 107: background, 2 step images and voices, a selection image, a question voice (its
            // image is not fetched); 108: the background video, question voice and image, 2 step
            // images and voices; 109: its video only.
            Assert.Equal((15, 15, 1f), (game.totalFileLoad, game.fileLoaded, game.percent));
            PanelLoading panel = game.GetComponent<LoadingPanelController>().panelLoading;
            // After all 15 files are in, the slider is full, the label shows 100% and the panel is
            // hidden.
            Assert.Equal((1f, "Loading...100%", false), (panel._slider.value, panel.textLoading.text, panel.gameObject.activeSelf));
            ResourceGame pool = GameDataPool.resources["107"];
            // One background, two step pictures, one selection picture, two step voices and one
            // question voice make seven files for 107.
            Assert.Equal(new[] { 1, 2, 1, 2, 1 }, new[] { pool.allSprite["bg"].Count, pool.allSprite["step1"].Count, pool.allSprite["select1"].Count, pool.allAudio["step1"].Count, pool.allAudio["audio"].Count });
            // The background video of 108 points at its local file path.
            Assert.Equal(LocalPathUtils.GetVideoInGame("108"), GameDataPool.resources["108"].allVideo["videoBg"][0].url_Video);
            // Each downloaded video is on disk and is marked true in home.keyLoadVideo under its
            // id.
            Assert.All(new[] { "108", "109" }, id => Assert.True(File.Exists(LocalPathUtils.GetVideoInGame(id)) && home.keyLoadVideo[id]));
            Transform root = play.gameRoot;
            // Activities are placed in list order, and each component carries its exercise id.
            Assert.Equal(new[] { 107, 108, 109 }, new[] { root.GetChild(0).GetComponent<BindingDatasGame1>().gameID, root.GetChild(1).GetComponent<GameKeoThaController>().gameId, root.GetChild(2).GetComponent<VideoGame>().gameId });

            int[] ids = { 107, 108, 109 }, points = { 90, 80, 100 };
            for (int i = 0; i < 3; i++)
            {
                // Exactly one activity is active at a time, and it is the step about to be
                // finished.
                Assert.Equal(i, Enumerable.Range(0, 3).Single(k => root.GetChild(k).gameObject.activeSelf));
                // The pause button shows for the first two activities but not for the video.
                Assert.Equal(i < 2, play.buttonPause.activeSelf);
                if (i < 2) APIRequest.instance.upPoint.steps[ids[i].ToString()].point = points[i]; // the activity scores itself; video starts at 100
                play.NextStep(ids[i]);
            }
            Assert.False(root.GetChild(2).gameObject.activeSelf); // the finished last activity is off too
            // Finishing the last step unloads Game and returns to the home panel.
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game") && home.PanelHome.activeSelf, 30));
            // The server holds exactly one record, under the ids set in the constructor and the
            // part's id 6.
            PointRecord record = GameServerHost.Store.Points.Single();
            Assert.Equal((1, 1, 3, 6, 90f), (record.levelId, record.unitId, record.lessonId, record.partId, record.point));
            // Each step score is stored by exercise id: 90, 80 and the video's 100.
            Assert.Equal(new[] { 90f, 80f, 100f }, ids.Select(id => record.steps[id.ToString()]));
            Assert.Equal(90f, APIRequest.instance.profileUser.data.levelInfos["1"].partPoints["6"]);
            // Part totals are keyed level_unit_lesson_part, here 1_1_3_6, and are saved to
            // PlayerPrefs in the dicTotalPart string.
            Assert.Equal("90", home.dicTotalPart["1_1_3_6"]);
            Assert.Contains("\"1_1_3_6\":\"90\"", PlayerPrefs.GetString("dicTotalPart"));
            Assert.Equal("90", home.dicTotalLesson["1_1_3"]); // its only part listed is scored
            // A score of 90 marks the part complete and turns on the third slot under Stars.
            Assert.True(part.ImgComplete.activeSelf && part.Star.transform.GetChild(1).GetChild(2).gameObject.activeSelf);
            // No component raised an exception during the whole flow.
            Assert.Empty(PlayerLoop.exceptions);
        }

        /// <summary>The test-game scene: PrepareSource with two screens, the pause button and the characters.</summary>
        static PrepareSource Source()
        {
            PrepareSource source = null;
            PlayerLoop.Build(() =>
            {
                source = Make<PrepareSource>("Prepare");
                Child("Screen0", source.transform);
                // Only the first screen starts active, and NextStep moves on to the next one.
                Child("Screen1", source.transform).SetActive(false);
                source.listGame = new List<GameObject> { source.transform.GetChild(0).gameObject, source.transform.GetChild(1).gameObject };
                source.buttonPause = Child("Pause", source.transform);
                source.listCharacter = Enumerable.Range(0, 23).Select(i => Prefab("Character" + i)).ToList();
            });
            PlayerLoop.Frame();
            return source;
        }

        /// <summary>PrepareSource loading one exercise, its fetched data changed by edit first.</summary>
        static PrepareSource Load(int id, Action<Data> edit)
        {
            PrepareSource source = Source();
            bool fetched = false;
            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiGetGameInfo(id, (i, ok) => fetched = ok));
            Assert.True(PlayerLoop.RunUntil(() => fetched, 30));
            // Fetched data is keyed by the id as a string.
            edit(APIRequest.instance.dicData[id.ToString()]);
            source.InstantGame(id);
            return source;
        }

        [Fact]
        public void TheTestGameLoaderLoadsAndCountsEachPlatformGroupThenSendsTheScore()
        {
            PrepareSource source = Source();
            GameObject first = source.listGame[0], second = source.listGame[1];
            // Sets the part id that the loader sends with the score, checked as 6 below.
            HomeManager.idPart = 6;
            // 1: the pool-style dictionaries; 3: a built object with a background video; 7: a video;
            // 8: speech, its question voice saved to disk.
            foreach (int id in new[] { 107, 108, 109, 110 })
            {
                // Each fetch reports to the loader's own callback rather than to Open's wait on
                // dicData.
                APIRequest.instance.StartCoroutine(APIRequest.instance.ApiGetGameInfo(id, source.CallbackApiGetGameInfo));
            }
            // 107 counts 7 files, 108 counts 7, 109 counts its one video and 110 counts 3: 7 + 7 +
            // 1 + 3 = 18.
            Assert.True(PlayerLoop.RunUntil(() => source.fileLoaded == 7 + 7 + 1 + 3, 60));
            // After ten more frames the count must still be 18, so no file has been counted twice.
            PlayerLoop.RunFrames(10);
            Assert.Equal(18, source.fileLoaded);
            // In this loader the keys join the exercise id to the item name, as in 107bg.
            Assert.Equal(new[] { 1, 2, 1 }, new[] { source.allSprite["107bg"].Count, source.allSprite["107step1"].Count, source.allSprite["107select1"].Count });
            Assert.Equal(new[] { 2, 1 }, new[] { source.allAudioClip["107step1"].Count, source.allAudioClip["107audio"].Count });
            // The platform 3 data of 108 is built into a GameKeoTha object rather than keyed
            // dictionaries.
            GameKeoTha keoTha = source.listGameKeoTha["108"];
            Assert.True(keoTha.spriteGameKeoTha.Concat(keoTha.spriteVungChon).All(s => s != null) && keoTha.audioAnswerGameKeoTha.Concat(keoTha.audioQuesGameKeoTha).All(a => a != null));
            Assert.Equal(("owl", 0.75f, "0 0 0"), (keoTha.nameCharacter[0], keoTha.anpha[0][0], string.Join(" ", keoTha.listIndex)));
            Assert.True(File.Exists(keoTha.pathVideo) && File.Exists(LocalPathUtils.GetVideoInGame("109")));
            GameSpeech speech = source.listGameSpeech["110"];
            Assert.True(speech.BgGameSpeech != null && speech.itemGameSpeech[0] != null && File.Exists(LocalPathUtils.GetAudioGameSpeech("AudioClip", "110_0")));
            Assert.Equal(("hello", 5), (speech.listStringDapAnGameSpeech[0], speech.listTimeOut[0]));
            // Videos are marked by id, and the saved speech voice by id and index, as in 110_0.
            Assert.True(home.keyLoadVideo["108"] && home.keyLoadVideo["109"] && home.keyLoadVideo["110_0"]);
            Assert.Same(source.listCharacter[19], source.SwitchCharacter("owl"));

            // The first NextStep hides screen 0 and shows screen 1.
            source.NextStep();
            Assert.Equal((false, true), (first.activeSelf, second.activeSelf));
            // The second NextStep, past the last screen, sends the score, and one record reaches
            // the server.
            source.NextStep();
            Assert.True(PlayerLoop.RunUntil(() => GameServerHost.Store.Points.Count == 1, 30));
            Assert.Equal(6, GameServerHost.Store.Points[0].partId);
            // ExitGame leaves for GamePlay.
            source.ExitGame();
            Assert.True(PlayerLoop.RunUntil(() => Loaded("GamePlay"), 5));
        }

        [Fact]
        public void LostConnectionWhileLoadingShowsThePopupAndGoesHome()
        {
            Transform popups = GameObject.FindGameObjectWithTag("PopupRoot").transform;
            // Part 99 is unknown to the server, so one notice is shown and Game never loads.
            home.CallApiListGame(99, home.CallbackListGame); // a part the server does not know: the notice, no Game
            Assert.True(PlayerLoop.RunUntil(() => popups.childCount == 1, 10));
            Assert.False(Loaded("Game"));
            // Offline from here on: only the video of 109 needs downloading, and that download
            // keeps failing.
            LoadSingleGame game = Open(false, (109, 7));
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game"), 60));
            // More than one download error occurs before loading gives up, and then the home panel
            // shows again.
            Assert.True(game.errorTimesDownload > 1 && home.PanelHome.activeSelf);
            // The lost-connection notice is the second child, after the one left by part 99.
            Assert.Equal(2, popups.childCount);
            var popup = popups.GetChild(1).GetComponent<PanelPopUpThongBaoUnLock>();
            Assert.Equal((true, "The network connection was lost. Please check it."), (popup.popUp1.activeSelf, popup.textPopUp1.text));
            // Giving up also removes the VideoGame folder under dataPath.
            Assert.False(Directory.Exists(Path.Combine(dataPath, "VideoGame")));
        }

        [Fact]
        public void APlatform13BackgroundThatFailsIsNeitherReadNorCounted()
        {
            // Platform 13, with a background path that fails to download.
            PrepareSource source = Load(108, d => (d.platform_code, d.image) = ("13", "/media/none.png"));
            Assert.True(PlayerLoop.RunUntil(() => source.listGame2New.ContainsKey("108") && source.fileLoaded >= 5, 30)); // a question voice, 2 item pictures and voices
            PlayerLoop.RunFrames(10);
            // After ten more frames the count is still 5 and BG stays null, so the failed
            // background is neither read nor counted.
            Assert.Equal(5, source.fileLoaded);
            Assert.Null(source.listGame2New["108"].BG);
        }

        [Fact]
        public void ALoaderPictureThatKeepsFailingIsAskedForAgainAfterFiveSeconds()
        {
            // Only the first question's picture path is broken.
            Load(108, d => d.questions[0].image = "/media/none.png");
            PlayerLoop.RunFrames(60);
            // A single failure line within these 60 frames shows that the picture is not requested
            // again on every frame.
            Assert.Single(Debug.lines, l => l == "Download fail image...");
        }

        [Fact]
        public void ALoaderVoiceThatFailsIsNeitherDecodedNorCounted()
        {
            // 107 counts 7 files, so with its question voice broken, 6 are expected.
            PrepareSource source = Load(107, d => d.questions[0].voice = "/media/none.mp3");
            Assert.True(PlayerLoop.RunUntil(() => source.fileLoaded >= 6, 30)); // 107's files but the voice
            PlayerLoop.RunFrames(10);
            Assert.Equal(6, source.fileLoaded);
            // The failed voice leaves the 107audio list empty instead of adding a clip, and
            // decoding raises no exception.
            Assert.Empty(source.allAudioClip["107audio"]);
            Assert.Empty(PlayerLoop.exceptions);
        }

        [Fact]
        public void AType4PartCountsOnlyTheVoicesItFetches()
        {
            // 107 as type 4: the voice of its false item is not fetched, so not counted.
            LoadSingleGame game = Open(true, () => APIRequest.instance.dicData["107"].platform_code = "4", (107, 4));
            Assert.True(PlayerLoop.RunUntil(() => game.percent == 1, 30));
            // 7 of 7 files are loaded: the total already leaves out the voice that is not fetched,
            // so percent reaches 1.
            Assert.Equal((7, 7), (game.fileLoaded, game.totalFileLoad));
        }

        [Fact]
        public void ThirtySecondsOfflineWhileLoadingEndLoadingOnce()
        {
            Transform popups = GameObject.FindGameObjectWithTag("PopupRoot").transform;
            // Only a question voice to fetch: its failure counts no download error, so the offline limit ends loading.
            Open(false, () =>
            {
                // With no image, answers or selections, 107 leaves only its question voice to
                // download.
                Data d = APIRequest.instance.dicData["107"];
                (d.image, d.answers, d.selections) = ("", new List<Answer>(), new List<AdditionalItems>());
            }, (107, 1));
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game"), 60));
            // A single notice under PopupRoot shows that loading ended only once.
            Assert.Equal(1, popups.childCount);
        }

        [Fact]
        public void AVideoDeletedOnALostConnectionIsFetchedAgainWhenThePartIsRetried()
        {
            // The first online run downloads the video of 109.
            Open(true, (109, 7));
            Assert.True(Playing(1));
            play.OnClickQuitGame();
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game"), 5));
            Open(false, (109, 7), (107, 1)); // the video is on disk; the pictures fail until the lost-connection notice
            // This run ends through the lost-connection path, which the earlier test shows
            // removing the video folder.
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game"), 60));
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            // Back online, the same part plays again and its video is on disk once more.
            Open(true, (109, 7));
            Assert.True(Playing(1));
            Assert.True(File.Exists(LocalPathUtils.GetVideoInGame("109")));
        }

        [Fact]
        public void AFailedDownloadIsRetriedAndCountedOnce()
        {
            // Offline, the first video download fails once.
            LoadSingleGame game = Open(false, (109, 7));
            Assert.True(PlayerLoop.RunUntil(() => game.errorTimesDownload == 1, 10));
            // Once the network is reachable again, the retry succeeds and loading finishes.
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            Assert.True(Playing(1));
            // The error is counted once, and the single video counts once against one expected
            // file.
            Assert.Equal((1, 1, 1), (game.errorTimesDownload, game.fileLoaded, game.totalFileLoad));
            // The saved file has the same length as the server's tiny.mp4.
            Assert.Equal(new FileInfo(Path.Combine(AppContext.BaseDirectory, "GameServerData", "media", "tiny.mp4")).Length, new FileInfo(LocalPathUtils.GetVideoInGame("109")).Length);
        }

        [Fact]
        public void PauseResumeQuitAndTheLandscapeLoadingScreen()
        {
            Open(true, (107, 1), (109, 7));
            Assert.True(Playing(2));
            // Finishing 107 makes the video activity, child 1, the current one.
            play.NextStep(107);
            VideoPlayer video = play.gameRoot.GetChild(1).GetComponentInChildren<VideoPlayer>();
            video.Play();
            // The pause button stops time, pauses the video and shows the panel tagged PanelQuit.
            play.buttonPause.GetComponent<Button>().onClick.Invoke();
            PlayerLoop.Frame();
            Assert.Equal((0f, false), (Time.timeScale, video.isPlaying));
            Assert.NotNull(GameObject.FindGameObjectWithTag("PanelQuit"));
            play.buttonPause.GetComponent<Button>().onClick.Invoke(); // a second press closes the panel
            PlayerLoop.Frame();
            Assert.Null(GameObject.FindGameObjectWithTag("PanelQuit"));
            // Back in the app with no quit panel: the engine's resume call restarts time and the video.
            typeof(StatusManagerWhilePlayingGame).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(play, new object[] { false });
            Assert.Equal((1f, true), (Time.timeScale, video.isPlaying));

            // Quitting unloads Game and shows the home panel.
            play.OnClickQuitGame();
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game") && home.PanelHome.activeSelf, 5));

            // The landscape loading screen, even with time paused: bird, turn, then nextScene.
            (Time.timeScale, Screen.orientation) = (0, ScreenOrientation.Portrait);
            ShowLoadingController loader = null;
            PlayerLoop.Build(() =>
            {
                loader = Make<ShowLoadingController>("ShowLoading");
                loader.Bird = Child("Bird", loader.transform);
                (loader.PointCheckBot, loader.PointCheckLeft, loader.PointCheckRight) = (Child("Bot", loader.transform).transform, Child("Left", loader.transform).transform, Child("Right", loader.transform).transform);
                loader.fullScreen = Make<FullScreen>("FullScreen", loader.transform);
            });
            // Setting nextScene makes the loader end in a scene load, and GamePlay is loaded
            // within 10 player seconds even though timeScale is 0.
            ShowLoadingController.nextScene = "GamePlay";
            Assert.True(PlayerLoop.RunUntil(() => Loaded("GamePlay"), 10));
            // The loader turns the screen to landscape left along the way.
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
            // Put back to portrait after the check.
            Screen.orientation = ScreenOrientation.Portrait;
        }

        [Fact]
        public void PausingAgainByButtonOrEscapeResumesTimeAndMusic()
        {
            Open(true, (109, 7));
            Assert.True(Playing(1));
            AudioSource music = SoundManager.instance.musicSource;
            (music.clip, music.loop) = (AudioClip.Create("music", 100, 1, 1000, false), true);
            music.Play();
            // The same pause and resume checks run once with the pause button and once with the
            // Escape key.
            foreach (Action press in new Action[] { play.buttonPause.GetComponent<Button>().onClick.Invoke, () => Input.SetKeyDown(KeyCode.Escape) })
            {
                press();
                PlayerLoop.Frame();
                Assert.Equal((0f, false), (Time.timeScale, music.isPlaying));
                // A second press of the same kind resumes both time and music.
                press();
                PlayerLoop.Frame();
                Assert.Equal((1f, true), (Time.timeScale, music.isPlaying));
            }
        }

        [Fact]
        public void AfterPauseAndQuitAnotherPartStartedFromHomeLoads()
        {
            Open(true, (109, 7));
            Assert.True(Playing(1));
            // Quits while still paused, without resuming first.
            play.buttonPause.GetComponent<Button>().onClick.Invoke();
            play.OnClickQuitGame();
            Assert.True(PlayerLoop.RunUntil(() => !Loaded("Game"), 5));
            // A new part started from Home still loads all three activities and begins on the
            // first.
            part.OnclickPart();
            Assert.True(Playing(3));
            Assert.True(play.gameRoot.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void ReplayReloadsTheGameScene()
        {
            LoadSingleGame first = Open(true, (109, 7));
            Assert.True(Playing(1));
            // Creating a ReplayGamesController reloads Game: the old loader goes away and a new
            // scene is built.
            PlayerLoop.Build(() => Make<ReplayGamesController>("Replay"));
            Assert.True(PlayerLoop.RunUntil(() => first == null, 5));
            Assert.True(Playing(1));
            // The video is on disk already, so the new scene counts it at once.
            Assert.Equal((1, 1), (LoadSingleGame.instance.fileLoaded, LoadSingleGame.instance.totalFileLoad));
            Assert.True(Loaded("Game") && LoadSingleGame.instance != first);
        }
    }
}
