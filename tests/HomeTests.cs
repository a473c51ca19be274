/*
 * Tests for the Home screen's roadmap, run against a local game server that the constructor
 * starts. BuildHome assembles the scene hierarchy and prefabs in code. OpenHome signs in through
 * APIRequest, seeds the saved lesson and part scores in PlayerPrefs, then loads the scene and
 * waits for the lessons to appear. Each test then taps lessons and parts through the helpers, and
 * checks locks, stars, popups, sounds and PlayerPrefs counters. HomeManager statics and
 * PlayerPrefs carry state between calls, so OpenHome must run before Lesson, OpenLesson, Tap or
 * Play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Lean.Localization;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The Home roadmap from the game server stand-in, its lock rules and the reward opening.</summary>
    public class HomeTests : PlayerTest
    {
        /// <summary>
        /// Set by BuildHome each time the Home scene loads, so after a level change it points at
        /// the new instance and the helpers read the current roadmap.
        /// </summary>
        HomeManager home;

        public HomeTests()
        {
            // Started before anything else so that the app's hosts resolve to this server when
            // OpenHome signs in.
            StartServer();
            // checkParentGate and the speech authorization status are static and outlive a test,
            // so they are reset both here and in Dispose; otherwise a test that turns the gate on
            // would gate the next one.
            ResetStatics();
        }

        static void ResetStatics()
        {
            HomeManager.checkParentGate = false;
            KKSpeech.SpeechRecognizer.SetAuthorizationStatus(KKSpeech.AuthorizationStatus.NotDetermined);
        }

        public override void Dispose()
        {
            ResetStatics();
            // Reset runs first, then the base class stops the server, resets the player loop and
            // deletes the data folder.
            base.Dispose();
        }

        /// <summary>
        /// Components on prefabs are the ones HomeManager instantiates; a scene object made with
        /// Make would not be cloned.
        /// </summary>
        static T Prefab<T>(string name) where T : Component => GameObject.NewPrefab(name).AddComponent<T>();

        /// <summary>
        /// Returns the same object after hiding it, so a field can be assigned a hidden child
        /// inline; tests later check that these become active.
        /// </summary>
        static GameObject Off(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>The Home scene: HomeManager with its panels, popups and roadmap prefabs, and the reminder component.</summary>
        void BuildHome()
        {
            // One popup prefab shared by home, lessons and parts; each lock message clones it, and
            // Popup() finds the newest clone.
            var popup = Prefab<PanelPopUpThongBaoUnLock>("ThongBao");
            popup.popUp1 = Off(Child("PopUp1", popup.transform));
            popup.textPopUp1 = Make<Text>("Text", popup.popUp1.transform);
            popup.popUp2 = Off(Child("PopUp2", popup.transform));
            // The children of Box must stay in this order, Title, Text, Confirm, Cancel, because
            // the microphone test presses them by index 2 and 3.
            var micro = GameObject.NewPrefab("Micro");
            Transform box = Child("Box", micro.transform).transform;
            Child("Title", box);
            Child("Text", box);
            Btn("Confirm", box);
            Btn("Cancel", box);

            var level = Prefab<Home_Level>("Level");
            level.txtNameLevel = Make<Text>("Name", level.transform);
            level.numberVoca = Label("Voca", level.transform);
            level.numberSten = Label("Sten", level.transform);
            level.numberVocaInDetail = Label("VocaDetail", level.transform);
            level.numberStenInDetail = Label("StenDetail", level.transform);
            var unit = Prefab<Home_Unit>("Unit");
            Child("Lessons", Child("Road", unit.transform).transform);
            unit.Name = Make<Text>("Name", unit.transform);
            unit.Des = Make<Text>("Des", unit.transform);
            // A single car image; the first test expects its sprite to be 6 wide, taken from the 6
            // by 4 PNG it writes under the themes folder.
            unit.Car = new[] { Make<Image>("Car", unit.transform) };
            unit.isCar = true;
            // The Connector must be child 0 of the slot, since the first test reads the slot's
            // first child as the link to the next lesson.
            var slot = GameObject.NewPrefab("Slot");
            Child("Connector", slot.transform);
            var lesson = Make<Home_Lesson>("Lesson", slot.transform);
            lesson.nameLesson = Make<Text>("Name", lesson.transform);
            lesson.DesLesson = Make<Text>("Des", lesson.transform);
            lesson.LockAndStar = Child("LockAndStar", lesson.transform);
            // Three hidden Star children; the Stars helper reads their active flags in order, so
            // two stars show as true, true, false.
            lesson.StarEnable = Off(Child("Stars", lesson.LockAndStar.transform));
            Child("Lock", lesson.LockAndStar.transform);
            for (int i = 0; i < 3; i++) Off(Child("Star", lesson.StarEnable.transform));
            lesson.Sticker = Make<StickerDetail>("Sticker", lesson.transform).gameObject;
            Child("Mark", lesson.Sticker.transform);
            lesson.PanelPopUpPanelThongBao = popup.gameObject;
            var item = Prefab<ItemLevel>("ItemLevel");
            item.textTitle = Label("Title", item.transform);
            item.textContent = Label("Content", item.transform);
            // Under Star, Bg is child 0 and Got is child 1; the tests read Star.GetChild(1) for a
            // part's earned stars.
            var part = Prefab<Home_Part>("Part");
            part.Name = Make<Text>("Name", part.transform);
            part.textNumber = Make<Text>("Number", part.transform);
            part.btnPart = Btn("Button", part.transform);
            part.Star = Child("Star", part.transform);
            Child("Bg", part.Star.transform);
            GameObject got = Off(Child("Got", part.Star.transform));
            for (int i = 0; i < 3; i++) Off(Child("Star", got.transform));
            part.PartVisible = Child("Hidden", part.transform);
            part.ImgComplete = Off(Child("Complete", part.transform));
            part.PanelPopUpPanelThongBao = popup.gameObject;
            var reward = Prefab<PanelAddSticker>("AddSticker");
            reward.ImageFake = Off(Child("Fake", reward.transform));
            // GroupChon1 starts hidden; the reward test expects it active one frame after the
            // reward panel opens.
            reward.GroupChon1 = Off(Child("Choose", reward.transform));

            // One object carries both PanelUnitIconsController and PanelAccountDetail, and home
            // clones it as the account panel.
            var icons = Prefab<PanelUnitIconsController>("Account");
            icons.gift = Child("Gift", icons.transform);
            icons.reportBtn = Child("Report", icons.transform);
            icons.vipIconAboveAvatar = Child("Vip", icons.transform);
            icons.iconNoti = Make<Image>("Noti", icons.transform);
            icons.spriteDefaultNoti = new List<Sprite> { null, Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) };
            var account = icons.gameObject.AddComponent<PanelAccountDetail>();
            account.nameText = Label("Name", icons.transform);
            account.idText = Label("Id", icons.transform);
            account.daysVipText = Label("Vip", icons.transform);
            account.BtnNotify = Child("Notify", icons.transform);
            account.btnActiveCode = Child("ActiveCode", icons.transform);
            account.ButtonDangKyMua = Btn("Buy", icons.transform).gameObject;
            // The parent-gate test expects a clone of this prefab as the last child of the opened
            // account panel.
            account.PanelDangKyMuaPrefab = GameObject.NewPrefab("DangKyMua");

            // Made as a scene object; storing it in home is how the test reaches each instance
            // that the scene loader creates.
            home = Make<HomeManager>("HomeManager");
            Transform t = home.transform;
            // Hidden at start; HomeManager shows it while a request is pending, and ShowParts
            // waits for it to hide again.
            home.Loadding1 = Off(Child("Loading", t));
            home.canvas2 = Child("Canvas2", t);
            home.PanelHome = Child("PanelHome", t);
            home.contentLevel = Child("Levels", home.PanelHome.transform).transform;
            home.contentUnit = Child("Units", home.PanelHome.transform).transform;
            home.contentLevelDetail = Child("LevelDetail", home.PanelHome.transform).transform;
            home.PanelPart = Off(Child("PanelPart", t));
            home.contentPart = Child("Parts", home.PanelPart.transform).transform;
            home.PanelPopUpPanelThongBao = popup.gameObject;
            // A clone of this under canvas2 is how the tests detect that a free user was blocked
            // from starting a part.
            home.PanelPopUpUserFree = GameObject.NewPrefab("UserFree");
            home.popupQuyenTruyCapMicro = micro;
            // The weekly-limit test expects this exact text in the popup.
            home.textUnLockUnitHocTrongTuan = "Enough new lessons this week!";
            (home.levelPrefab, home.unitPrefab, home.lessonPrefab, home.itemLevelPrefab, home.partPrefab) = (level.gameObject, unit.gameObject, slot, item.gameObject, part.gameObject);
            home.PanelAccountDetailPrefab = icons.gameObject;
            home.PanelAddStickerPrefab = reward.gameObject;
            // The reminder component whose "Study reminder scheduled" log line the weekly-limit
            // test looks for.
            Make<DemoSendNotify>("Notify");
        }

        /// <summary>Signs kid01 in through APIRequest's own login (after the test's own VIP days, if any), keeps the saved scores, fetches the config and opens Home.</summary>
        void OpenHome(int vipDays = 0, Dictionary<string, string> lessons = null, Dictionary<string, string> parts = null)
        {
            // Clips are registered under the names the lock rules play, so the Sound property can
            // compare fxSource.clip.name with them.
            foreach (string n in new[] { "bm_mo_khoa_bai_hoc", "hoc_nhanh_qua", "khoa_bai_hoc" }) Resources.Register("Sounds/Vietnamese/" + n, AudioClip.Create(n, 100, 1, 1000, false));
            Resources.Register("Sounds/roadmap_onclick", AudioClip.Create("roadmap_onclick", 100, 1, 1000, false));
            // APIRequest, SoundManager and analytics are created first, because the code below
            // reads APIRequest.instance and the tests read SoundManager.instance.
            PlayerLoop.Build(() =>
            {
                Make<APIRequest>("APIRequest");
                var sound = Make<SoundManager>("SoundManager");
                sound.fxSource = sound.gameObject.AddComponent<AudioSource>();
                sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
                Make<UsingFirebaseAnalytic>("Analytics");
            });
            // Written on the server's store before the login, so the login reply carries these VIP
            // days; the VIP tests expect vipDay 30.
            lock (GameServerHost.Store) GameServerHost.Store.SetVipDays(GameServerHost.Store.ByName("kid01").id, vipDays);
            // Stays at -1 until the login callback runs; the wait below needs exactly 1.
            int result = -1;
            APIRequest api = APIRequest.instance;
            api.StartCoroutine(api.ApiLoginByUserNameAndPassword("kid01", "123456", "test-device", "", "", "", "", "", "", (r, m, n) => result = r));
            // The config request runs alongside the login; the wait needs both the login result
            // and at least one config entry.
            api.TaskGetConfig("test-device", "1", "0", "Android");
            // RunUntil pumps frames up to its limit of 30 and returns false if the condition never
            // holds, which fails the test here instead of hanging it.
            Assert.True(PlayerLoop.RunUntil(() => result == 1 && api.dataConfig.data.configs.Length > 0, 30));
            // Saved scores must be in PlayerPrefs before the scene loads; for example "1_1_1" at
            // 85 shows as Lesson(0).scoreLesson 85 in the first test.
            PlayerPrefs.SetString("dicTotalLesson", JsonConvert.SerializeObject(lessons ?? new Dictionary<string, string>()));
            PlayerPrefs.SetString("dicTotalPart", JsonConvert.SerializeObject(parts ?? new Dictionary<string, string>()));

            // Every load of "Home", including the reload after a level change, runs BuildHome
            // again and replaces home.
            SceneManager.Register("Home", BuildHome);
            SceneManager.LoadScene("Home");
            // home is null until the builder runs, so the null check guards the count.
            Assert.True(PlayerLoop.RunUntil(() => home != null && home.listLesson.Count > 0, 30));
            // One more frame so work queued while the roadmap was built runs before the tests
            // inspect it.
            PlayerLoop.Frame();
        }

        Home_Lesson Lesson(int i) => home.listLesson[i].GetComponent<Home_Lesson>();

        List<Home_Part> OpenLesson(int i) => ShowParts(Lesson(i).OnClickLesson);

        /// <summary>
        /// Fails if the tap raised an exception during any pumped frame, and returns the parts in
        /// the order they sit under contentPart.
        /// </summary>
        List<Home_Part> ShowParts(Action tap)
        {
            tap();
            Assert.True(PlayerLoop.RunUntil(() => home.PanelPart.activeSelf && !home.Loadding1.activeSelf, 30));
            PlayerLoop.Frame();
            Assert.Empty(PlayerLoop.exceptions);
            return home.contentPart.Cast<Transform>().Select(t => t.GetComponent<Home_Part>()).ToList();
        }

        static bool[] Stars(GameObject row) => row.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToArray();

        /// <summary>
        /// Each lock message adds another popup, so the last one under parent is the newest; null
        /// when there is none.
        /// </summary>
        static PanelPopUpThongBaoUnLock Popup(Transform parent) => parent.Cast<Transform>().Select(t => t.GetComponent<PanelPopUpThongBaoUnLock>()).LastOrDefault(p => p != null);

        /// <summary>
        /// Null when no effect has played yet.
        /// </summary>
        static string Sound => SoundManager.instance.fxSource.clip?.name;

        /// <summary>Taps the part and tells whether it asked for its games (the ids set just before CallApiListGame).</summary>
        bool Tap(Home_Part part)
        {
            // Cleared first so a true result can only come from this tap.
            home.isClickPart = false;
            part.OnclickPart();
            // True only when the tap got as far as requesting games; a block such as the daily
            // limit or the microphone popup leaves at least one of these false.
            return home.isClickPart && HomeManager.idPart == part.idPart && home.part_Code == part.partCode && home.Loadding1.activeSelf;
        }

        static bool InGame => SceneManager.GetSceneByName("Game").isLoaded;

        /// <summary>
        /// Counts open reward panels; the reward test expects 0, then 1, then still 1.
        /// </summary>
        int Rewards => home.canvas2.transform.Cast<Transform>().Count(t => t.GetComponent<PanelAddSticker>() != null);

        /// <summary>Taps the part, and once its Game scene is open, ends it as its last activity does: the score goes up and home shows.</summary>
        void Play(Home_Part part)
        {
            Assert.True(Tap(part));
            Assert.True(PlayerLoop.RunUntil(() => InGame, 30));
            // Setting _StartUpPoint ends the game the way its last activity does, so the score is
            // sent and home shows again.
            home._StartUpPoint = true;
            Assert.True(PlayerLoop.RunUntil(() => !InGame && home.PanelHome.activeSelf, 30));
        }

        [Fact]
        public void TheChosenLevelsUnitsAndLessonsComeFromTheServerWithStars()
        {
            // The car picture is read from the data folder, so it is written before Home opens.
            Directory.CreateDirectory(dataPath + "/themes/default");
            File.WriteAllBytes(dataPath + "/themes/default/car_1.png", new Texture2D(6, 4).EncodeToPNG());
            OpenHome(lessons: new Dictionary<string, string> { ["1_1_1"] = "85", ["1_1_2"] = "50" });

            // With nothing chosen, Home opens on the first level, and the test account has 0 VIP
            // days.
            Assert.Equal((1, 1, 0), (HomeManager.idLevel, HomeManager.level, HomeManager.vipDay));
            Assert.Equal(new[] { "Level 1", "Level 2" }, home.contentLevel.Cast<Transform>().Select(t => t.GetComponent<Home_Level>().txtNameLevel.text));
            Home_Unit unit = home.contentUnit.GetChild(0).GetComponent<Home_Unit>();
            Assert.Equal(("1", "Unit 1", 6f), (unit.idUnit, unit.Name.text, unit.Car[0].sprite.rect.width));
            Assert.Equal(new[] { (1, 0, "Lesson 1"), (2, 1, "Lesson 2"), (3, 2, "Lesson 3") }, Enumerable.Range(0, 3).Select(i => (Lesson(i).idLesson, Lesson(i).indexLesson, Lesson(i).nameLesson.text)));
            // A saved score of 85 gives three stars, while 50 gives two.
            Assert.Equal(new[] { true, true, true }, Stars(Lesson(0).StarEnable));
            Assert.Equal(new[] { true, true, false }, Stars(Lesson(1).StarEnable));
            // The third lesson has no score and shows no lock or stars.
            Assert.Equal((85f, 0f, false), (Lesson(0).scoreLesson, Lesson(2).scoreLesson, Lesson(2).LockAndStar.activeSelf));
            Assert.Equal("https://static.example/media/blank.png", Lesson(0).Sticker.GetComponent<StickerDetail>().urlImg);
            // Each slot but the last shows its connector toward the next lesson.
            Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => Lesson(i).transform.parent.GetChild(0).gameObject.activeSelf));

            // A tap in the level detail list opens that lesson: its parts are fetched and shown.
            home.contentLevelDetail.GetChild(0).GetComponent<ItemLevel>().OnClickItemLevel();
            // Loading shows as soon as the level detail item is tapped, before the parts arrive.
            Assert.True(home.Loadding1.activeSelf);
            List<Home_Part> parts = OpenLesson(0);
            Assert.Equal(new[] { (1, "L1U01B01P01", "Listen"), (2, "L1U01B01P02", "Practice") }, parts.Select(p => (p.idPart, p.partCode, p.Name.text)));
            Assert.Equal((1, "https://static.example/media/blank.png", false), (HomeManager.idLesson, home.urlSticker, home.Loadding1.activeSelf));

            // Another level is chosen: Home reloads with that level's roadmap.
            home.contentLevel.GetChild(1).GetComponent<Home_Level>().OnClickButtonLevel();
            // The old instance is kept so the wait can tell when the reload has built a new one.
            HomeManager first = home;
            Assert.True(PlayerLoop.RunUntil(() => home != first && home.listLesson.Count == 1, 30));
            // Level 2 holds one lesson, whose id is 4.
            Assert.Equal((2, 2, 4, "Family"), (HomeManager.idLevel, HomeManager.level, Lesson(0).idLesson, Lesson(0).DesLesson.text));
        }

        [Fact]
        public void PartsShowCompletionAndStarsAndATapRequestsTheirGames()
        {
            // A point of 90 is added on the server only, so part 1 shows as complete without any
            // local score.
            lock (GameServerHost.Store) GameServerHost.Store.Points.Add(new PointRecord { profileId = GameServerHost.Store.ByName("kid01").profile.id, levelId = 1, unitId = 1, lessonId = 1, partId = 1, point = 90, time = DateTime.UtcNow });
            // A local part score of 25, which the test expects to show as one star.
            OpenHome(parts: new Dictionary<string, string> { ["1_1_1_2"] = "25" });
            // The intro's second step opens the first lesson.
            PanelIntro intro = Make<PanelIntro>("Intro", home.canvas2.transform);
            List<Home_Part> parts = ShowParts(intro.OnClickStep2);
            Assert.Equal((1, 1, 1), (HomeManager.idLevel, HomeManager.idUnit, HomeManager.idLesson));

            // A complete part hides its overlay and keeps its button clickable.
            Assert.Equal((true, false, true), (parts[0].ImgComplete.activeSelf, parts[0].PartVisible.activeSelf, parts[0].btnPart.interactable));
            Assert.Equal(new[] { true, true, true }, Stars(parts[0].Star.transform.GetChild(1).gameObject));
            Assert.Equal((true, false, 25f), (parts[1].ImgComplete.activeSelf, parts[1].PartVisible.activeSelf, parts[1].scorePart));
            Assert.Equal(new[] { true, false, false }, Stars(parts[1].Star.transform.GetChild(1).gameObject));

            Assert.True(Tap(parts[1]));
            // A part that already has a saved score is not started as new.
            Assert.Equal((1, false), (home.indexPart, home.isStartPartNew));
            Assert.Contains("FirebaseAnalytics.LogEvent: part_start part_code=L1U01B01P02", Debug.lines);

            // A score kept for level 11 unit 2 is not shown for the same lesson and part of level 1 unit 12.
            (HomeManager.idLevel, HomeManager.idUnit, HomeManager.idPart) = (11, 2, 2);
            // With idLevel 11, idUnit 2 and idPart 2, sending the score adds a second entry next
            // to the seeded one.
            home.StartCoroutine(home.UpPointToServer());
            Assert.True(PlayerLoop.RunUntil(() => home.dicTotalPart.Count == 2, 30));
            (HomeManager.idLevel, HomeManager.idUnit) = (1, 12);
            // The parts are rebuilt for level 1 unit 12, so the stored level 11 unit 2 entry must
            // not be read as a score for part 2.
            parts = ShowParts(() => home.CallbackListPart(true));
            Assert.Equal((2, false), (parts[1].idPart, parts[1].ImgComplete.activeSelf));
        }

        [Fact]
        public void LessonLocksCapParentGateTrialDayAndWeeklyLimit()
        {
            OpenHome();
            // With no scores, the first lesson is open and the second shows its lock.
            Assert.Equal((false, true), (Lesson(0).LockAndStar.activeSelf, Lesson(1).LockAndStar.activeSelf));

            // The configured cap: from index 2 on level 1.
            Lesson(2).OnClickLesson();
            Assert.Equal(LeanLocalization.GetTranslationText("message/lockedMessage"), Popup(home.transform).textPopUp1.text);
            Assert.True(Popup(home.transform).popUp1.activeSelf);
            // A lesson past the cap never becomes the chosen lesson.
            Assert.NotEqual(3, HomeManager.idLesson);

            // The trial lesson within a day of its unlock time, then after it (into the weekly limit).
            PlayerPrefs.SetString("TimeUnlockUnitTraial", DateTime.Now.ToString());
            // Within a day of the trial unlock, the tap shows popUp2 under canvas2 instead of
            // opening the lesson.
            Lesson(1).OnClickLesson();
            Assert.True(Popup(home.canvas2.transform).popUp2.activeSelf);
            Assert.Equal("bm_mo_khoa_bai_hoc", Sound);
            // Two days later, with the counter at 3, the trial key is cleared and the weekly limit
            // applies.
            PlayerPrefs.SetString("TimeUnlockUnitTraial", DateTime.Now.AddDays(-2).ToString());
            PlayerPrefs.SetInt("TongSoNgayUnLock", 3);
            Lesson(1).OnClickLesson();
            Assert.Equal("", PlayerPrefs.GetString("TimeUnlockUnitTraial"));
            Assert.Equal(("Enough new lessons this week!", "hoc_nhanh_qua"), (Popup(home.transform).textPopUp1.text, Sound));
            // The reminder is scheduled once and the flag is stored as 1; no request starts, so
            // loading stays hidden.
            Assert.Equal(1, PlayerPrefs.GetInt("SendNotiStudyUnlock"));
            Assert.Contains("Study reminder scheduled", Debug.lines);
            Assert.False(home.Loadding1.activeSelf);
            // At 5 the limit no longer blocks, and the lesson's only part, id 3, opens.
            PlayerPrefs.SetInt("TongSoNgayUnLock", 5);
            Assert.Equal(3, OpenLesson(1).Single().idPart);

            // The parent gate: an unplayed lesson opens the parent's panel on its purchase offer.
            HomeManager.checkParentGate = true;
            // With the gate on, a lesson without a score opens the account panel as the last child
            // of canvas2, with the purchase offer as its last child.
            Lesson(0).OnClickLesson();
            Transform account = home.canvas2.transform.Cast<Transform>().Last();
            Assert.NotNull(account.GetComponent<PanelAccountDetail>());
            Assert.Equal("DangKyMua(Clone)", account.Cast<Transform>().Last().name);
            // The name and VIP day texts fill in on the next frame; with 0 VIP days the text
            // starts with "0".
            PlayerLoop.Frame();
            Assert.Equal(("Nguyen Van An", "0" + LeanLocalization.GetTranslationText("user/VIPdays")), (account.GetComponent<PanelAccountDetail>().nameText.text, account.GetComponent<PanelAccountDetail>().daysVipText.text));

            // A locked lesson tapped by a free user: the parents' unlock popup.
            Lesson(2).OnClickLessonUnLock();
            // For a free user, OnClickLessonUnLock shows the parents' popup popUp2.
            Assert.True(Popup(home.canvas2.transform).popUp2.activeSelf);
        }

        [Fact]
        public void VipDaysSkipTheParentGateTrialLockAndDailyPartLimit()
        {
            OpenHome(vipDays: 30);
            // 30 VIP days set checkVipDay.
            Assert.Equal((30, true), (HomeManager.vipDay, home.checkVipDay));
            HomeManager.checkParentGate = true;
            // Each gate that blocks a free user is set here: the trial unlock just now, and two
            // parts already started today.
            PlayerPrefs.SetString("TimeUnlockUnitTraial", DateTime.Now.ToString());
            PlayerPrefs.SetString("TimeUnlockPart", DateTime.Now.ToString());
            PlayerPrefs.SetInt("IndexPartMax", 2);
            Home_Part part = OpenLesson(1).Single();
            Assert.True(Tap(part));
            // The part has no saved score, so it starts as new despite IndexPartMax being 2.
            Assert.True(home.isStartPartNew);

            Lesson(2).OnClickLessonUnLock();
            // With VIP days, a locked lesson shows popUp1 and the lock sound instead of the
            // parents' popup.
            Assert.Equal((true, "khoa_bai_hoc"), (Popup(home.canvas2.transform).popUp1.activeSelf, Sound));
        }

        [Fact]
        public void PartsLockInOrderAndTheDailyLimitAndMicrophoneGateNewParts()
        {
            OpenHome();
            List<Home_Part> parts = OpenLesson(0);
            // The second part stays locked until the first is done: its overlay shows and its
            // button does not respond.
            Assert.Equal((true, false), (parts[1].PartVisible.activeSelf, parts[1].btnPart.interactable));
            parts[1].OnClickBtnPartVisible();
            Assert.Equal("khoa_bai_hoc", Sound);
            Assert.NotNull(Popup(home.transform));

            // The free daily limit: two new parts started today block a third; a day later it resets.
            PlayerPrefs.SetString("TimeUnlockPart", DateTime.Now.ToString());
            // Two new parts already started today block part 0, which has no score; the UserFree
            // clone is child 0 because canvas2 was empty.
            PlayerPrefs.SetInt("IndexPartMax", 2);
            Assert.False(Tap(parts[0]));
            Assert.Equal("UserFree(Clone)", home.canvas2.transform.GetChild(0).name);
            // At 1 the limit is not yet reached.
            PlayerPrefs.SetInt("IndexPartMax", 1);
            Assert.True(Tap(parts[0]));
            // A start time one day old resets the limit: after the tap the time key is empty and
            // the counter is 0.
            PlayerPrefs.SetString("TimeUnlockPart", DateTime.Now.AddDays(-1).ToString());
            PlayerPrefs.SetInt("IndexPartMax", 2);
            Assert.True(Tap(parts[0]));
            Assert.Equal(("", 0), (PlayerPrefs.GetString("TimeUnlockPart"), PlayerPrefs.GetInt("IndexPartMax")));

            // The microphone denied: a popup whose cancel closes it and whose confirm starts the part.
            KKSpeech.SpeechRecognizer.SetAuthorizationStatus(KKSpeech.AuthorizationStatus.Denied);
            // With the microphone denied and CheckQuyen at 2, the tap opens the microphone popup
            // as PanelPart's second child instead of starting.
            PlayerPrefs.SetInt("CheckQuyen", 2);
            Assert.False(Tap(parts[1]));
            Transform popup = home.PanelPart.transform.GetChild(1);
            // Child 3 of Box is Cancel; one frame later the popup is gone and only Parts is left
            // under PanelPart.
            popup.GetChild(0).GetChild(3).GetComponent<Button>().onClick.Invoke();
            PlayerLoop.Frame();
            Assert.Equal(1, home.PanelPart.transform.childCount);
            Assert.False(Tap(parts[1]));
            // Child 2 is Confirm, which starts the part by setting its ids.
            home.PanelPart.transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<Button>().onClick.Invoke();
            Assert.Equal((true, 2, "L1U01B01P02"), (home.isClickPart, HomeManager.idPart, home.part_Code));
            // Confirming for the same part again, a replay, closes the popup too.
            PlayerLoop.Frame();
            // Confirming for the same part a second time also removes the popup, after one frame.
            Assert.False(Tap(parts[1]));
            home.PanelPart.transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<Button>().onClick.Invoke();
            PlayerLoop.Frame();
            Assert.Equal((true, 1), (home.isClickPart, home.PanelPart.transform.childCount));
        }

        [Fact]
        public void AFreeUserStartsTwoNewPartsADayAndStillReplaysACompletedOne()
        {
            OpenHome();
            List<Home_Part> parts = OpenLesson(0);
            // Each Play starts a part with no score, so after two the free daily limit is reached.
            Play(parts[0]);
            Play(parts[1]);
            Assert.False(Tap(OpenLesson(1).Single()));
            // Two frames pass so that the UserFree popup is added and no game can open.
            PlayerLoop.RunFrames(2);
            Assert.Equal(("UserFree(Clone)", false), (home.canvas2.transform.Cast<Transform>().Last().name, InGame));
            // Replaying a completed part is still allowed.
            Assert.True(Tap(OpenLesson(0)[0]));
            Assert.True(PlayerLoop.RunUntil(() => InGame, 30));
            // The counter stays at 2, so the replay is not counted as a new part.
            Assert.Equal(2, PlayerPrefs.GetInt("IndexPartMax"));
        }

        [Fact]
        public void TheLessonRewardOpensOnceWhenItsLastPartIsScored()
        {
            // VIP days keep the daily part limit from interfering with three plays.
            OpenHome(vipDays: 30);
            List<Home_Part> parts = OpenLesson(0);
            Play(parts[0]);
            Assert.Equal(0, Rewards);
            Play(parts[1]);
            // Scoring the lesson's last part opens the reward once.
            Assert.Equal(1, Rewards);
            PlayerLoop.Frame();
            Assert.True(home.canvas2.GetComponentInChildren<PanelAddSticker>().GroupChon1.activeSelf);
            Play(parts[1]);
            // A replay of the last part does not open a second reward.
            Assert.Equal(1, Rewards);
        }

        [Fact]
        public void LessonsFinishedOnTheServerOpenTheNextOnAFreshDevice()
        {
            OpenHome();
            List<Home_Part> parts = OpenLesson(0);
            Play(parts[0]);
            Play(parts[1]);
            // A new persistentDataPath plays the part of a second device with none of the saved
            // scores.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataPath, "device2"));
            PlayerLoop.Reset();
            // The server keeps its records across the reset, so the login brings back the scores
            // of lesson 1's two parts.
            OpenHome();
            // The second lesson opens from those server scores alone, while the third stays
            // locked.
            Assert.Equal((false, true), (Lesson(1).LockAndStar.activeSelf, Lesson(2).LockAndStar.activeSelf));
        }
    }
}
