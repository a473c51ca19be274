/*
 * Runs the account panel and the screens it opens against a real game server and a simulated
 * player loop, with every prefab assembled in code. Each test calls Home to build the kept
 * objects, sign kid01 in through the server and load a Home scene holding only the popup root, the
 * spinner and HomeManager with the account panel prefab. A test then opens panels through their
 * click handlers, advances frames with PlayerLoop, waits for server round trips with Until and
 * checks both the UI and the server's store. Static fields shared across tests are reset in the
 * constructor and again in Dispose, so no test sees another's leftovers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using GameServer;
using Lean.Localization;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Xunit;

namespace Tests
{
    /// <summary>The account panel and what it opens, the phone check, stickers, the spinner and the full-screen offer.</summary>
    public class AccountTests : PlayerTest
    {
        /// <summary>
        /// Image address the sticker and share tests expect to be passed through unchanged.
        /// </summary>
        const string Blank = "https://static.example/media/blank.png";
        /// <summary>
        /// The running server's data, taken once in the constructor; tests read and change users,
        /// points and one-time codes through it, each time under a lock.
        /// </summary>
        readonly Store store;
        /// <summary>
        /// Set by BuildHome when Home loads; a destroyed HomeManager compares equal to null, which
        /// the logout test relies on.
        /// </summary>
        HomeManager home;
        /// <summary>
        /// Created inside Home's first build, so it is null in the spinner test, which never calls
        /// Home.
        /// </summary>
        APIRequest api;
        /// <summary>
        /// Set only when the registered PhoneValidate scene is built, so tests wait for it to
        /// become non-null before using it.
        /// </summary>
        PhoneValidateController check;

        /// <summary>
        /// The server must be running before anything touches GameServerHost.Store, hence the order
        /// of the first two steps.
        /// </summary>
        public AccountTests()
        {
            StartServer();
            store = GameServerHost.Store;
            ResetStatics();
        }

        /// <summary>
        /// These statics outlive a test instance, so each one is put back to its starting value
        /// here.
        /// </summary>
        static void ResetStatics()
        {
            PopupManager.showingDialog = false;
            // A chained assignment: both flags become false.
            PhoneValidateController.isLoadedAdditiveType = PhoneValidateController.getOTPDirectly = false;
            PhoneValidateController.phoneNumbers = "";
            APIRequest.source_banner = null;
            // Both levels start at 1; the sticker test raises level to 2 to reach the real
            // sticker.
            HomeManager.idLevel = HomeManager.level = 1;
            NativeShare.shared.Clear();
            FirebaseAnalytics.loggedEvents.Clear();
        }

        /// <summary>
        /// The loop's exception list must be empty after every test, so an error thrown inside a
        /// coroutine or frame fails the test even if its asserts passed.
        /// </summary>
        public override void Dispose()
        {
            // The finally block still resets statics and disposes the base when that assertion
            // throws.
            try
            {
                Assert.Empty(PlayerLoop.exceptions);
            }
            finally
            {
                ResetStatics();
                base.Dispose();
            }
        }

        /// <summary>
        /// The first user in the store is the account that Home signs in as kid01.
        /// </summary>
        User Kid => store.Users[0];
        /// <summary>
        /// The live account panel; it equals null after the panel has been destroyed.
        /// </summary>
        static PanelAccountDetail Panel => PanelAccountDetail.instance;
        static string Dialog => PopupManager.Instance.dialogText[0].text;
        static string Phrase(string key) => LeanLocalization.GetTranslationText(key);
        /// <summary>
        /// Fails the test if done has not become true within a limit of 30 passed to RunUntil.
        /// </summary>
        static void Until(Func<bool> done) => Assert.True(PlayerLoop.RunUntil(done, 30));
        /// <summary>
        /// Takes the child at index childCount - 1: with nine children that is index 8, the one
        /// most recently added under parent.
        /// </summary>
        static T Last<T>(Transform parent) => parent.GetChild(parent.childCount - 1).GetComponent<T>();
        /// <summary>
        /// The name of the newest child under a component's object, such as "Devices(Clone)" after
        /// the devices panel opens.
        /// </summary>
        static string LastName(Component c) => c.transform.GetChild(c.transform.childCount - 1).name;
        /// <summary>
        /// A fresh 2 by 2 sprite; each call gives a distinct object, so Assert.Same can tell apart
        /// which picture was chosen.
        /// </summary>
        static Sprite Picture() => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        /// <summary>
        /// The six texts of the settings info list, in field order 0 to 5.
        /// </summary>
        static string[] Info(UserConfigForm s) => s.infoConfig.listInfo.Select(t => t.text).ToArray();

        /// <summary>
        /// Deactivates and returns the object, so a child can be created inactive within a tuple
        /// assignment.
        /// </summary>
        static GameObject Off(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>Sets each named field of target to a new component of type T under parent.</summary>
        static void Fields<T>(object target, Transform parent, params string[] names) where T : Component
        {
            // Looks up each public field by its exact name through reflection; the new component's
            // object takes the same name.
            foreach (string n in names) target.GetType().GetField(n).SetValue(target, Make<T>(n, parent));
        }

        /// <summary>The kept objects, kid01 signed in through APIRequest's own login (after the test's change to the account), then Home.</summary>
        void Home(Action<User> change = null)
        {
            // Everything made inside Build exists before the login coroutine starts, since the
            // login runs on api.
            PlayerLoop.Build(() =>
            {
                api = Make<APIRequest>("APIRequest");
                Make<UsingFirebaseAnalytic>("Analytics");
                var sound = Make<SoundManager>("SoundManager");
                sound.fxSource = sound.gameObject.AddComponent<AudioSource>();
                sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
            });
            // change runs before login, so the client receives the changed account from its first
            // response.
            lock (store) change?.Invoke(Kid);
            int result = -1;
            // The callback's first argument is the result code; Until waits for 1, and the test
            // fails on any other code within the limit.
            api.StartCoroutine(api.ApiLoginByUserNameAndPassword("kid01", "123456", "test-device", "", "", "", "", "", "", (r, m, n) => result = r));
            Until(() => result == 1);
            // Registering builders by name lets LoadScene build a scene from code; PhoneValidate
            // is loaded later by the app itself.
            SceneManager.Register("Home", BuildHome);
            SceneManager.Register("PhoneValidate", () =>
            {
                // The phone check scene gets its own popup root, as Home has one too.
                new GameObject("Canvas") { tag = "PopupRoot" };
                check = Make<PhoneValidateController>("PhoneValidate");
                check.updatePhone = PhoneForm(check.transform);
            });
            SceneManager.LoadScene("Home");
            // One frame so the loaded Home objects run their start-up before a test opens any
            // panel.
            PlayerLoop.Frame();
        }

        /// <summary>Home as these tests need it: the popup root with the dialog and spinner prefabs, and HomeManager with the account panel prefab.</summary>
        void BuildHome()
        {
            // Both are registered as resources by name, so PopupManager and WaitingCycle can
            // create them when first needed.
            GameObject popup = GameObject.NewPrefab("PopupManager"), spinner = GameObject.NewPrefab("CircleLoading");
            var p = popup.AddComponent<PopupManager>();
            // The boxes and all their texts lie on the background.
            Transform t = Child("Background", popup.transform).transform;
            (p.background, p.okDialogObject, p.yesNoDialogObject, p.FailImg, p.TrueImg) = (t.gameObject, Child("Ok", t), Child("YesNo", t), Child("Fail", t), Child("True", t));
            // The ok, yes and no labels are created under the background, beside the boxes.
            Fields<TextMeshProUGUI>(p, t, "okLabel", "yesLabel", "noLabel");
            (p.dialogTitle, p.dialogText) = (new[] { Label("Title", t) }, new[] { Label("Text", t) });
            // The spinner's visible part is the Load child; tests check its active state to see
            // whether the spinner shows.
            spinner.AddComponent<WaitingCycle>().load = Child("Load", spinner.transform);
            // The names passed to Register must match those the code loads.
            Resources.Register("PopupManager", popup);
            Resources.Register("CircleLoading", spinner);
            // The popup root; the spinner test checks that the spinner lands under an object with
            // this tag.
            new GameObject("Canvas") { tag = "PopupRoot" };
            home = Make<HomeManager>("HomeManager");
            // Its roadmap start is tested in HomeTests; these tests start from its panels.
            home.enabled = false;
            // Canvas2 is where the sticker panel and the full-screen offer are placed, and where
            // the spinner test parents the spinner.
            home.canvas2 = Child("Canvas2", home.transform);
            home.PanelAccountDetailPrefab = AccountPrefab();
        }

        /// <summary>The account panel: the icon strip's controller and the panel on a root of nine children, and the prefabs its buttons open.</summary>
        static GameObject AccountPrefab()
        {
            // The icon strip and the panel share one root, so GetComponent on the panel finds the
            // strip's controller.
            GameObject root = GameObject.NewPrefab("Account");
            // The report button and VIP icon start inactive, so the account test sees them shown
            // only when the panel decides so.
            var icons = root.AddComponent<PanelUnitIconsController>();
            var a = root.AddComponent<PanelAccountDetail>();
            Transform t = root.transform, strip = Child("Icons", t).transform;
            (icons.gift, icons.reportBtn, icons.vipIconAboveAvatar) = (Child("Gift", strip), Off(Child("Report", strip)), Off(Child("Vip", strip)));
            (icons.iconNoti, icons.textSaleOff, icons.textSaleOffPrefab) = (Make<Image>("Noti", strip), Make<Image>("Sale", strip), Picture());
            icons.spriteDefaultNoti = new List<Sprite> { Picture(), Picture() };
            a.avatar = Make<Image>("Avatar", t);
            Fields<TextMeshProUGUI>(a, t, "nameText", "idText", "daysVipText");
            (a.BtnNotify, a.btnActiveCode, a.btnNhapMaKichHoat, a.ButtonDangKyMua) = (Child("Notify", t), Child("ActiveCode", t), Child("EnterCode", t), Btn("Buy", t).gameObject);
            (a.PanelDangKyMuaPrefab, a.PanelDangKyMuaPrefabIsReview) = (GameObject.NewPrefab("Cod"), GameObject.NewPrefab("Iap"));
            (a.NhapMaKichHoatPrefab, a.profilePrefab) = (GameObject.NewPrefab("Code"), GameObject.NewPrefab("Profile"));
            (a.KetQuaHocTapPrefab, a.userConfigPrefab, a.notifyPanelPrefab) = (ResultsPrefab(), SettingsPrefab(), NoticesPrefab());
            // The root's nine direct children are Icons, Avatar, the three texts, Notify,
            // ActiveCode, EnterCode and Buy; panels opened from here come after them.
            return root;
        }

        static GameObject ResultsPrefab()
        {
            // The six totals fields named next are set on the results panel and again on its share
            // panel, which copies them.
            var r = GameObject.NewPrefab("Results").AddComponent<PanelKetQuaHocTap>();
            Transform t = r.transform;
            string[] totals = { "textDiemTuanBaiHoc", "textDiemTuanTuVung", "textDiemTuanMauCau", "textDiemTongBaiHoc", "textDiemTongTuVung", "textDiemTongMauCau" };
            Fields<TextMeshProUGUI>(r, t, totals.Concat(new[] { "textTrinhDoListen", "textTrinhDoSpeak", "textTrinhDoRead", "textTrinhDoWrite", "textName", "LevelHienTai" }).ToArray());
            Fields<Text>(r, t, "textBaiHocHoanThanh", "textDiemTrungBinh");
            // Each bar field holds the slider's object; under it, Back is child 0 and the inactive
            // Rating is child 1, which the results test reads.
            foreach (string bar in new[] { "FillListen", "FillSpeak", "FillRead", "FillWrite" })
            {
                var slider = Make<Slider>(bar, t);
                Child("Back", slider.transform);
                Off(Child("Rating", slider.transform));
                // The bar name is also the field name, so one loop fills all four.
                typeof(PanelKetQuaHocTap).GetField(bar).SetValue(r, slider.gameObject);
            }
            r.imgAvarta = Make<Image>("Avatar", t).gameObject;
            var share = Make<PanelShareKetQuaHocTap>("Share", t);
            // The share panel starts hidden inside the results panel and is shown by the share
            // button.
            r.PanelShare = Off(share.gameObject);
            share.iconAvatar = Make<Image>("Avatar", share.transform);
            // Share gets the same six totals plus name, which the results test compares with the
            // results panel's texts.
            Fields<TextMeshProUGUI>(share, share.transform, totals.Append("name").ToArray());
            return r.gameObject;
        }

        static GameObject SettingsPrefab()
        {
            var s = GameObject.NewPrefab("Settings").AddComponent<UserConfigForm>();
            Transform t = s.transform;
            // The settings panel holds its own phone form, hidden until the phone field is edited
            // or the account has no phone.
            s.updatePhone = PhoneForm(t);
            Off(s.updatePhone.gameObject);
            s.infoConfig = Make<UserInfoConfig>("Info", t);
            // Six labels, one per account field: name, phone, username, email, address and the
            // masked password.
            s.infoConfig.listInfo = Enumerable.Range(0, 6).Select(i => Label("Info" + i, s.infoConfig.transform)).ToList();
            Off(s.infoConfig.gameObject);
            s.formEdit = Make<EditUserInfoForm>("Edit", t);
            Fields<TextMeshProUGUI>(s.formEdit, s.formEdit.transform, "title", "errorText");
            // The edit form's input starts with the current value, as the settings test checks for
            // the name field.
            s.formEdit.inputResult = Make<TMP_InputField>("Input", s.formEdit.transform);
            s.formEdit.inputResult.placeholder = Label("Placeholder", s.formEdit.inputResult.transform);
            Off(s.formEdit.gameObject);
            s.formEditPassword = Make<EditUserPasswordForm>("Password", t);
            s.formEditPassword.inputPasswordResult = Make<TMP_InputField>("Input", s.formEditPassword.transform);
            s.formEditPassword.errorText = Label("Error", s.formEditPassword.transform);
            Off(s.formEditPassword.gameObject);
            s.textVersion = Label("Version", t);
            s.OnOffPhuDe = Child("Subtitles", t);
            // The On child of the subtitles switch starts inactive, which the settings test reads
            // as subtitles off.
            Off(Child("On", s.OnOffPhuDe.transform));
            s.GioiTinh = Child("Gender", t);
            // Child 0 of the gender switch; the settings test expects it active for this account.
            Child("Boy", s.GioiTinh.transform);
            // Opened by the devices button once the phone is verified; tests find it as
            // "Devices(Clone)".
            s.PanelQuanLyThietBi = GameObject.NewPrefab("Devices");
            return s.gameObject;
        }

        static PhoneNumbersController PhoneForm(Transform parent)
        {
            var f = Make<PhoneNumbersController>("PhoneForm", parent);
            Transform t = f.transform;
            (f.panel_2, f.show, f.inputPhone, f.otp) = (Off(Child("Step2", t)), Btn("Resend", t), Make<TMP_InputField>("Phone", t), Make<TMP_InputField>("Otp", t));
            // The field name errrorPhone is spelled as the form declares it.
            Fields<TextMeshProUGUI>(f, t, "errrorPhone", "errorOTP", "timer", "timerPa", "toPhoneNumbers");
            return f;
        }

        static GameObject NoticesPrefab()
        {
            // Each notice becomes a copy of this card under the form's Root, so the notices test
            // counts Root's children.
            var card = GameObject.NewPrefab("Card").AddComponent<NotifyCardController>();
            card.icon = Make<ProceduralImage>("Icon", card.transform);
            Fields<TextMeshProUGUI>(card, card.transform, "contentText", "timeCountText");
            var form = GameObject.NewPrefab("Notices").AddComponent<NofifyForm>();
            form.prefab = card.gameObject;
            form.root = (RectTransform)Child("Root", form.transform).transform;
            return form.gameObject;
        }

        /// <summary>
        /// The argument 1 is the value HomeManager's handler takes to open the account panel; one
        /// frame lets the new panel start.
        /// </summary>
        PanelAccountDetail OpenAccount()
        {
            home.OnClickInfoParent(1);
            PlayerLoop.Frame();
            return Panel;
        }

        UserConfigForm OpenSettings()
        {
            OpenAccount().OnClickUserConfig();
            PlayerLoop.Frame();
            // The settings panel is created as the newest child of the account panel.
            return Last<UserConfigForm>(Panel.transform);
        }

        /// <summary>
        /// Field 5 is the password and has its own form; every other field goes through the shared
        /// edit form.
        /// </summary>
        static void Type(UserConfigForm s, int field, string value)
        {
            s.EditInfo(field);
            (field == 5 ? s.formEditPassword.inputPasswordResult : s.formEdit.inputResult).text = value;
            // Accepting sends the value to the server; callers wait for the forms to close or an
            // error to show.
            s.AcceptInfoUser();
        }

        PanelAddSticker StickerPanel()
        {
            PanelAddSticker p = null;
            // Built in code rather than through a prefab, so every child is in place before the
            // panel starts in the next frame.
            PlayerLoop.Build(() =>
            {
                p = Make<PanelAddSticker>("AddSticker", home.canvas2.transform);
                p.gameObject.AddComponent<AudioSource>();
                Transform t = p.transform;
                (p.Nap, p.HopQua, p.HopParrent, p.btnSticker, p.GroupChon1) = (Child("Lid", t), Off(Child("Box", t)), Child("Holder", t), Off(Child("Album", t)), Off(Child("Choose", t)));
                // A position distinct from the sticker's own, so the flight test can see the
                // sticker arrive at the album button.
                p.btnSticker.transform.position = new Vector3(4, 5, 0);
                p.ImageFake = Off(Make<Image>("Fake", t).gameObject);
                p.ImageFake.AddComponent<Button>();
                Off(Child("Hint", p.ImageFake.transform));
                p.StickerPrefab = GameObject.NewPrefab("Sticker");
                p.StickerPrefab.AddComponent<Sticker1>();
                p.StickerPrefab.AddComponent<Image>();
                p.StickerPrefab.AddComponent<Button>();
                Off(Child("Hint", p.StickerPrefab.transform));
                // Three pictures per gender; the later test picks index 1 from listBoy and index 2
                // from listGirl.
                p.listGirl = new[] { Picture(), Picture(), Picture() };
                p.listBoy = new[] { Picture(), Picture(), Picture() };
            });
            PlayerLoop.Frame();
            return p;
        }

        [Fact]
        public void AccountPanelShowsTheUserAndOpensWhatItsButtonsOpen()
        {
            // Thirty VIP days, expected on the panel as "30" followed by the VIP days phrase.
            Home(u => store.SetVipDays(u.id, 30));
            PanelAccountDetail panel = OpenAccount();
            var icons = panel.GetComponent<PanelUnitIconsController>();
            // The name, the user's id and the VIP days text, checked as one tuple.
            Assert.Equal(("Nguyen Van An", Kid.id.ToString(), "30" + Phrase("user/VIPdays")), (panel.nameText.text, panel.idText.text, panel.daysVipText.text));
            // VIP, two unread notices, and the first week seen: no gift, no report yet.
            Assert.True(icons.vipIconAboveAvatar.activeSelf && panel.BtnNotify.activeSelf && panel.btnActiveCode.activeSelf);
            // With two unread notices the test expects the second default sprite on the badge.
            Assert.Same(icons.spriteDefaultNoti[1], icons.iconNoti.sprite);
            Assert.False(icons.gift.activeSelf || icons.reportBtn.activeSelf);
            // Two frames let the panel read Escape and then be destroyed.
            Input.SetKeyDown(KeyCode.Escape);
            PlayerLoop.RunFrames(2);
            // == is used because a destroyed Unity object only equals null through its overloaded
            // operator.
            Assert.True(Panel == null);

            // With this stored value the panel shows its report button, as the next assertion
            // expects.
            PlayerPrefs.SetInt("FirstWeek", 200001);
            panel = OpenAccount();
            Assert.True(panel.GetComponent<PanelUnitIconsController>().reportBtn.activeSelf);
            // The buy button is clicked through its event, as a player would, while the other two
            // are called directly.
            panel.ButtonDangKyMua.GetComponent<Button>().onClick.Invoke();
            panel.OnclikNhapMaKichHoat();
            panel.OnClickShowProfile();
            // Skip(9) passes the panel's nine built children, leaving the three panels in the
            // order they opened.
            Assert.Equal(new[] { "Cod(Clone)", "Code(Clone)", "Profile(Clone)" }, panel.transform.Cast<Transform>().Skip(9).Select(c => c.name));
            // Opening the purchase panel here leaves isBackHome false, unlike the English test,
            // where it becomes true.
            Assert.False(home.isBackHome);
            Assert.Contains(FirebaseAnalytics.loggedEvents, e => e.name == "cod" && (string)e.parameters[0].Value == "HomeScreen");
            // Both handlers open their pages in order, so the list of opened addresses has exactly
            // these two.
            panel.OnClickGiaoVienPhuDao();
            panel.OnClickCauHoiThuongGap();
            Assert.Equal(new[] { "https://www.learnapp.example/ket-noi-giao-vien", "https://www.learnapp.example/cau-hoi-thuong-gap" }, Application.openedURLs);
            // With a panel on top, Escape leaves the account panel open.
            Input.SetKeyDown(KeyCode.Escape);
            PlayerLoop.RunFrames(2);
            Assert.True(Panel == panel && panel != null);
        }

        [Fact]
        public void ResultsShowTheProfileWithTheLocalTotalsAndShareTheImage()
        {
            Home();
            // One saved score on the server for lesson 2, with step 104 at 75.
            lock (store) store.Points.Add(new PointRecord { profileId = Kid.profile.id, levelId = 1, unitId = 1, lessonId = 2, partId = 3, point = 90, steps = { ["104"] = 75 }, time = DateTime.UtcNow });
            bool fetched = false;
            // Refreshes the client's profile so the results panel reads the new points.
            api.StartCoroutine(api.ApiGetProfileUser(PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID), PlayerPrefs.GetString(DataInfo.KEY_TOKEN), ok => fetched = ok));
            Until(() => fetched);
            // Lessons 2 and 3 have scores saved here; the server knows lesson 2 only.
            home.dicTotalLesson = new Dictionary<string, string> { ["1_1_2"] = "90", ["1_1_3"] = "60" };
            // Two lesson objects, kept inactive, give the results panel lessons 2 and 3 of level
            // 1, unit 1.
            PlayerLoop.Build(() => home.listLesson = new[] { 2, 3 }.Select(id =>
            {
                var lesson = Make<Home_Lesson>("Lesson" + id);
                (lesson.idLevel, lesson.idUnit, lesson.idLesson) = (1, 1, id);
                return Off(lesson.gameObject);
            }).ToList());
            OpenAccount().OnClickKetQuaHocTap();
            var results = Last<PanelKetQuaHocTap>(Panel.transform);
            // The avatar arrives after a download, so the texts are checked once its sprite is
            // set.
            Until(() => results.imgAvarta.GetComponent<Image>().sprite != null);
            Assert.Equal(("1", "2", "1"), (results.textDiemTuanBaiHoc.text, results.textDiemTuanTuVung.text, results.textDiemTuanMauCau.text));
            // Two lessons counted from the local dictionary, against one on the server.
            Assert.Equal(("<b>2</b> Bài học", "2", "75"), (results.textDiemTongBaiHoc.text, results.textBaiHocHoanThanh.text, results.textDiemTrungBinh.text));
            // The listening bar stands at 0.75, matching the 75 saved for the step.
            Assert.Equal(("An", "Level 1", 0.75f, "Rất tốt"), (results.textName.text, results.LevelHienTai.text, results.FillListen.GetComponent<Slider>().value, results.textTrinhDoListen.text));
            // Child 1 is the Rating object; the speaking bar has no score, so it stays hidden.
            Assert.False(results.FillSpeak.transform.GetChild(1).gameObject.activeSelf);

            results.OnClickShareTrinhDo();
            var share = results.PanelShare.GetComponent<PanelShareKetQuaHocTap>();
            // The share panel copies the lesson total and the name from the results panel.
            Assert.Equal((results.textDiemTongBaiHoc.text, results.textName.text), (share.textDiemTongBaiHoc.text, share.name.text));
            Assert.Same(results.imgAvarta.GetComponent<Image>().sprite, share.iconAvatar.sprite);
            share.OnClickKhoeNgay();
            // Sharing finishes asynchronously, so the test waits for the one shared entry.
            Until(() => NativeShare.shared.Count == 1);
            Assert.Equal(Blank, NativeShare.shared[0]);
            // Equals needs the exact boxed types, a long 2 and a double 75.0, in parameters 1 and
            // 2.
            Assert.Contains(FirebaseAnalytics.loggedEvents, e => e.name == "statistical_share" && e.parameters[1].Value.Equals(2L) && e.parameters[2].Value.Equals(75.0));

            // With no points on the server its profile has no data, so the local totals stand alone.
            lock (store) store.Points.Clear();
            fetched = false;
            api.StartCoroutine(api.ApiGetProfileUser(PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID), PlayerPrefs.GetString(DataInfo.KEY_TOKEN), ok => fetched = ok));
            Until(() => fetched);
            // The results panel is closed and opened again so it reads the emptied profile.
            results.OnClickBack();
            PlayerLoop.Frame();
            Panel.OnClickKetQuaHocTap();
            PlayerLoop.Frame();
            results = Last<PanelKetQuaHocTap>(Panel.transform);
            // With the server empty, the weekly lesson count falls to 0 while the local lesson
            // total and average stay.
            Assert.Equal(("0", "<b>2</b> Bài học", "75"), (results.textDiemTuanBaiHoc.text, results.textDiemTongBaiHoc.text, results.textDiemTrungBinh.text));
        }

        [Fact]
        public void NoticesAreListedAndATapMarksOneReadAndOpensItsLink()
        {
            Home();
            OpenAccount().OnClickNotifyBtn();
            var form = Last<NofifyForm>(Panel.transform);
            // The account has two notices, so two cards are expected under Root.
            Until(() => form.root.childCount == 2);
            List<NotifyCardController> cards = form.root.Cast<Transform>().Select(t => t.GetComponent<NotifyCardController>()).ToList();
            // Cards follow the server's order of notices.
            Assert.Equal(Kid.notices.Select(n => n.name), cards.Select(c => c.contentText.text));
            Assert.All(cards, c => Assert.Equal("vừa xong", c.timeCountText.text));
            Until(() => cards.All(c => c.icon.sprite != null));

            // Tapping the second card marks it read on the server and opens its link, and the
            // unread counter falls from 2 to 1.
            cards[1].OnBtnClicked();
            Until(() => api.notifyCounter == 1);
            Assert.True(Kid.notices[1].read && !Kid.notices[0].read);
            Assert.Equal(new[] { "https://www.learnapp.example/guide" }, Application.openedURLs);
            // The first card is marked read too, dropping the counter to 0, but opens nothing, so
            // only one address is recorded.
            cards[0].OnBtnClicked();
            Until(() => api.notifyCounter == 0);
            Assert.Single(Application.openedURLs);
            form.BackFromNotifyPanel();
            PlayerLoop.Frame();
            // The form destroys itself on back, so it compares equal to null after a frame.
            Assert.True(form == null);
        }

        [Fact]
        public void SettingsShowTheAccountAndSaveEachEdit()
        {
            Home();
            UserConfigForm s = OpenSettings();
            // Version text, the gender child 0 active and subtitles off, from the settings prefab
            // and the account.
            Assert.Equal(("Version 1.0.0", true, false), (s.textVersion.text, s.GioiTinh.transform.GetChild(0).gameObject.activeSelf, s.OnOffPhuDe.transform.GetChild(0).gameObject.activeSelf));
            s.ShowUserInfo();
            // The password is shown masked whatever its value.
            Assert.Equal(new[] { "Nguyen Van An", "0912345678", "kid01", "an@example.com", "Ha Noi", "******" }, Info(s));
            s.EditInfo(0);
            Assert.Equal((Phrase("user/fullname"), "Nguyen Van An"), (s.formEdit.title.text, s.formEdit.inputResult.text));
            // Field 1, the phone, is skipped here because it changes only through a one-time code.
            foreach ((int field, string value) in new[] { (0, "Tran Van Binh"), (2, "kid_one"), (3, "kid@example.com"), (4, "Da Nang"), (5, "abcdef") })
            {
                Type(s, field, value);
                // A saved edit closes its form; an error would leave it open and time out.
                Until(() => !s.formEdit.gameObject.activeSelf && !s.formEditPassword.gameObject.activeSelf);
            }
            Assert.Equal(new[] { "Tran Van Binh", "0912345678", "kid_one", "kid@example.com", "Da Nang", "******" }, Info(s));
            // The server's record must hold every saved value, including the new password.
            Assert.Equal(("Tran Van Binh", "kid_one", "kid@example.com", "Da Nang", "abcdef"), (Kid.full_name, Kid.username, Kid.email, Kid.address, Kid.password));

            // A new phone by its one-time code.
            s.EditInfo(1);
            // One frame lets the phone form fill in the current number.
            PlayerLoop.Frame();
            Assert.Equal("0912345678", s.updatePhone.inputPhone.text);
            s.updatePhone.inputPhone.text = "0987654321";
            s.ConfirmPhoneNumbers();
            Until(() => s.updatePhone.panel_2.activeSelf);
            // The form shows the new number with +84 in place of its leading 0.
            Assert.Contains("<b>+84987654321</b>", s.updatePhone.toPhoneNumbers.text);
            // The code is read from the server's store, since no message is sent.
            lock (store) s.updatePhone.otp.text = store.LastOtp("0987654321");
            s.ConfirmOTP();
            Until(() => !s.updatePhone.gameObject.activeSelf);
            Assert.Equal(("0987654321", "0987654321", 1), (Info(s)[1], Kid.phone, Kid.phone_validated));
            // The spinner must be hidden once the phone is saved.
            Assert.False(WaitingCycle.Instance.load.activeSelf);

            s.OnClickBtnPhuDe();
            // Switching subtitles on stores "1" under this key.
            Assert.Equal("1", PlayerPrefs.GetString("Sub_UnSub"));
            s.OnClickButonGioiTinh();
            // The gender change reaches the server, and the client's copy updates after the reply.
            Until(() => api.userInfo.users[0].gender == 0);
            Assert.Equal(0, Kid.profile.gender);
            s.OnClickBtnDevices();
            // The phone is verified now, so the devices panel opens without a dialog.
            Assert.Equal("Devices(Clone)", LastName(s));
            s.OnClickRateApp();
            s.OnClickChiaSeUngDung();
            s.OnClickVeChungToi();
            const string Store = "https://play.google.com/store/apps/details?id=com.example.learnapp";
            Assert.Equal(new[] { Store, "https://www.learnapp.example/ve-chung-toi" }, Application.openedURLs);
            // The shared text is the store address, the same one the rate button opened.
            Assert.Equal(Store, NativeShare.shared.Single());
            s.UserConfigBack();
            PlayerLoop.Frame();
            Assert.True(s == null);
            // Closing settings updates the account panel with the saved name.
            Assert.Equal("Tran Van Binh", Panel.nameText.text);
        }

        [Fact]
        public void SettingsRefuseABadUsernameEmailAndPassword()
        {
            Home();
            UserConfigForm s = OpenSettings();
            s.ShowUserInfo();
            // Each case shows its error in the form the field uses and must leave the account
            // unchanged.
            foreach ((int field, string value, string error) in new[]
            {
                (2, "", Phrase("editUser/invalidUsername")),
                (2, "kid 01!", Phrase("editUser/invalidUsername")),
                // The form lets this through; the server refuses it.
                (2, "partner01", "This username is taken"),
                (3, "an@example", Phrase("editUser/invalidEmail")),
                (5, "abc", Phrase("editUser/invalidPassword")),
                (5, "abc def!", Phrase("editUser/invalidPassword")),
            })
            {
                Type(s, field, value);
                TMP_Text shown = field == 5 ? s.formEditPassword.errorText : s.formEdit.errorText;
                Until(() => shown.gameObject.activeSelf);
                Assert.Equal(error, shown.text);
            }
            // Nothing was saved: the store keeps the original username, email and password.
            Assert.Equal(("kid01", "an@example.com", "123456"), (Kid.username, Kid.email, Kid.password));
            Assert.Equal("kid01", Info(s)[2]);
        }

        [Fact]
        public void InfoWithNoPhoneAsksForOneAndLogoutClearsTheSavedUser()
        {
            // No phone at all, so the info button should open the phone form instead of the info
            // list.
            Home(u => (u.phone, u.phone_validated) = ("", 0));
            UserConfigForm s = OpenSettings();
            s.ShowUserInfo();
            Assert.True(s.updatePhone.gameObject.activeSelf && !s.infoConfig.gameObject.activeSelf);
            Assert.Equal("", s.updatePhone.inputPhone.text);
            // One frame lets the phone form finish starting before logout.
            PlayerLoop.Frame();

            // An empty scene, so the load that logout starts can complete.
            SceneManager.Register("FirstScene", () => { });
            s.OnClickBtnLogOut();
            Assert.Equal(Phrase("message/wantLogout"), Dialog);
            // true confirms the logout.
            PopupManager.Instance.DismissDialog(true);
            Until(() => SceneManager.GetSceneByName("FirstScene").isLoaded);
            // Logging out removes the saved user id and token.
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_USER_ID) || PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
            // The client's user info is cleared and HomeManager is destroyed with the Home scene.
            Assert.True(api.userInfo == null && home == null);
        }

        [Fact]
        public void EnglishHidesNoticesAndCodesAndSaysWhatIsUnavailable()
        {
            // Set before Home is built, so panels start in English.
            LeanLocalization.CurrentLanguage = "English";
            Home();
            PanelAccountDetail panel = OpenAccount();
            var icons = panel.GetComponent<PanelUnitIconsController>();
            Assert.False(panel.BtnNotify.activeSelf || panel.btnActiveCode.activeSelf);
            // In English the sale badge shows the sale picture instead of a notice count.
            Assert.Same(icons.textSaleOffPrefab, icons.textSaleOff.sprite);
            panel.OnClickDangKyMua(true, "Test");
            Assert.Equal("Iap(Clone)", LastName(panel));
            // The purchase panel here is the second prefab, and isBackHome becomes true.
            Assert.True(home.isBackHome);
            Assert.Contains(FirebaseAnalytics.loggedEvents, e => e.name == "iap");
            panel.OnClickUserConfig();
            PlayerLoop.Frame();
            UserConfigForm s = Last<UserConfigForm>(panel.transform);
            // Each tap must show the unavailable dialog with a Close button and do nothing else;
            // the dialog is dismissed before the next tap.
            foreach (Action tap in new Action[] { panel.OnClickGiaoVienPhuDao, s.ShowUserInfo, s.OnClickBtnPhuDe, s.OnClickBtnDevices, s.OnClickBtnLanguage, s.OnClickBtnNetwork3G4G })
            {
                tap();
                Assert.True(PopupManager.Instance.okDialogObject.activeSelf);
                Assert.Equal((Phrase("feature/unavailable"), "Close"), (Dialog, PopupManager.Instance.okLabel.text));
                PopupManager.Instance.DismissDialog(true);
            }
            // Nothing opened a page, no panel showed and the subtitle setting was never stored.
            Assert.Empty(Application.openedURLs);
            Assert.False(s.infoConfig.gameObject.activeSelf || s.updatePhone.gameObject.activeSelf || PlayerPrefs.HasKey("Sub_UnSub"));
            // The devices tap opened no panel, so settings is still the account panel's newest
            // child.
            Assert.Equal("Settings(Clone)", LastName(panel));
        }

        [Fact]
        public void DevicesWithAnUnverifiedPhoneOpenThePhoneCheckWhichVerifiesIt()
        {
            // The phone exists but is unverified, so devices first asks to manage devices.
            Home(u => u.phone_validated = 0);
            UserConfigForm s = OpenSettings();
            s.OnClickBtnDevices();
            Assert.Equal(Phrase("message/manageDevices"), Dialog);
            PopupManager.Instance.DismissDialog(false);
            // "Verify": the phone check opens over Home and asks for a code at once.
            Until(() => check != null && check.updatePhone.panel_2.activeSelf);
            // The phone check is loaded alongside Home, not in place of it.
            Assert.True(SceneManager.GetSceneByName("Home").isLoaded);
            Assert.Contains("<b>+84912345678</b>", check.updatePhone.toPhoneNumbers.text);
            // The code the server made for the account's current number.
            lock (store) check.updatePhone.otp.text = store.LastOtp("0912345678");
            check.ConfirmOTP();
            Until(() => PopupManager.Instance.okDialogObject.activeSelf);
            // Confirming verifies the phone on the server and shows a dialog saying so.
            Assert.Equal((Phrase("message/phoneVerified"), 1), (Dialog, Kid.phone_validated));
            PopupManager.Instance.DismissDialog(true);
            // Dismissing that dialog unloads the phone check scene.
            Until(() => !SceneManager.GetSceneByName("PhoneValidate").isLoaded);
            // Both phone check flags are cleared when the check ends.
            Assert.False(PhoneValidateController.isLoadedAdditiveType || PhoneValidateController.getOTPDirectly);
            s.OnClickBtnDevices();
            // With the phone verified, devices opens its panel directly.
            Assert.Equal("Devices(Clone)", LastName(s));
        }

        [Fact]
        public void AfterThePhoneCheckFromSettingsEndsTheNextDialogInHomeShows()
        {
            Home(u => u.phone_validated = 0);
            UserConfigForm s = OpenSettings();
            s.OnClickBtnDevices();
            PopupManager.Instance.DismissDialog(false);
            Until(() => check != null && check.updatePhone.panel_2.activeSelf);
            lock (store) check.updatePhone.otp.text = store.LastOtp("0912345678");
            check.ConfirmOTP();
            Until(() => PopupManager.Instance.okDialogObject.activeSelf);
            PopupManager.Instance.DismissDialog(true);
            Until(() => !SceneManager.GetSceneByName("PhoneValidate").isLoaded);
            s.OnClickBtnLogOut();
            // After the phone check unloads, a new dialog in Home must show with its yes and no
            // buttons and its text visible.
            Assert.True(PopupManager.Instance.yesNoDialogObject.activeInHierarchy && PopupManager.Instance.dialogText[0].gameObject.activeInHierarchy);
            Assert.Equal(Phrase("message/wantLogout"), Dialog);
        }

        [Fact]
        public void PhoneCheckAfterTypingRefusesBadNumbersAndCodesAndCancelGoesHome()
        {
            Home(u => u.phone_validated = 0);
            // Loaded directly, so the check waits for a number to be typed.
            SceneManager.LoadScene("PhoneValidate");
            Until(() => check != null);
            PlayerLoop.Frame();
            PhoneNumbersController f = check.updatePhone;
            // Step 2 stays hidden until a number is accepted.
            Assert.False(f.panel_2.activeSelf);
            // Both numbers are refused, each with its own error text.
            foreach ((string phone, string error) in new[] { ("0912", "Số điện thoại không đúng"), ("12345678", "Invalid phone number") })
            {
                f.inputPhone.text = phone;
                check.ConfirmPhoneNumbers();
                Until(() => f.errrorPhone.text == error);
            }
            f.inputPhone.text = "0912345678";
            // A valid number sends a code and shows step 2.
            check.ConfirmPhoneNumbers();
            Until(() => f.panel_2.activeSelf);
            string code;
            lock (store) code = store.LastOtp("0912345678");
            // The second code is always wrong: it is 123456 unless the server's code is 123456,
            // when 654321 is used.
            foreach ((string otp, string error) in new[] { ("12", "Mã xác thực không đúng"), (code == "123456" ? "654321" : "123456", "The code is wrong or has expired") })
            {
                f.otp.text = otp;
                check.ConfirmOTP();
                Until(() => f.errorOTP.text == error);
            }
            // Back returns to number entry and hides step 2.
            check.BackFromStep2();
            Assert.False(f.panel_2.activeSelf);
            check.CancelValidatePhone();
            // Cancel ends the check by going back to Home with PhoneValidate unloaded.
            Until(() => SceneManager.GetSceneByName("Home").isLoaded && !SceneManager.GetSceneByName("PhoneValidate").isLoaded);
            // Cancelling leaves the phone unverified on the server.
            Assert.Equal(0, Kid.phone_validated);
        }

        [Fact]
        public void AboveLevelOneTheRealStickerShowsItsImageAndFliesToTheAlbum()
        {
            Home();
            // Above level 1 the panel offers the real sticker from urlSticker.
            HomeManager.level = 2;
            home.urlSticker = Blank;
            PanelAddSticker panel = StickerPanel();
            var sticker = panel.HopParrent.transform.GetChild(0).GetComponent<Sticker1>();
            Assert.Equal(Blank, sticker.urlImg);
            // Child 0 is shown once the image has loaded.
            Until(() => sticker.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(sticker.GetComponent<Image>().sprite != null && !panel.Nap.activeSelf && panel.btnSticker.activeSelf);
            sticker.GetComponent<Button>().onClick.Invoke();
            // The tapped sticker shrinks to scale 0 and ends at the album button's position.
            Until(() => sticker.transform.localScale.x == 0);
            Assert.Equal(panel.btnSticker.transform.position, sticker.transform.position);
            Until(() => panel == null);
            // The real sticker does not advance the fake sticker index.
            Assert.Equal(0, HomeManager.indexStickerFake);

            // The album's sound plays for a member whose trial unit is complete.
            home.checkVipDay = true;
            // The trial unit is marked complete, which together with checkVipDay makes the album
            // play its sound.
            PlayerPrefs.SetInt("CompleteUnitTrial", 1);
            // The clip must be registered under this path before the album is built.
            Resources.Register("Sounds/sieu_tap_sticker", AudioClip.Create("sieu_tap_sticker", 100, 1, 1000, false));
            PlayerLoop.Build(() => Make<PanelSticker>("Album"));
            Assert.Equal("sieu_tap_sticker", SoundManager.instance.fxSource.clip.name);
        }

        [Fact]
        public void ANewChildPicksACharacterAndLaterStickersFollowTheSavedGender()
        {
            // Gender 0 on the server, with no Gender saved on the device, makes the panel ask for
            // a character.
            Home(u => u.profile.gender = 0);
            PanelAddSticker panel = StickerPanel();
            Assert.True(panel.GroupChon1.activeSelf && panel.ImageFake.activeSelf && !panel.HopQua.activeSelf);
            panel.ChooseCharacterSticker(1);
            // Choosing 1 saves "1", shows listBoy[0] and sends the gender to the server.
            Assert.Equal(("1", panel.listBoy[0]), (PlayerPrefs.GetString("Gender"), panel.ImageFake.GetComponent<Image>().sprite));
            Until(() => api.userInfo.users[0].gender == 1);
            Until(() => panel.ImageFake.transform.GetChild(0).gameObject.activeSelf);
            panel.ImageFake.GetComponent<Button>().onClick.Invoke();
            Until(() => panel == null);
            // Each fake sticker tapped advances the index by one: 0 to 1 here.
            Assert.Equal(1, HomeManager.indexStickerFake);

            // The saved gender picks the list, and the index picks the picture: listBoy[1], then
            // listGirl[2].
            foreach ((string gender, int index) in new[] { ("1", 1), ("0", 2) })
            {
                PlayerPrefs.SetString("Gender", gender);
                panel = StickerPanel();
                Assert.False(panel.GroupChon1.activeSelf);
                Assert.Same((gender == "0" ? panel.listGirl : panel.listBoy)[index], panel.ImageFake.GetComponent<Image>().sprite);
                Until(() => panel.ImageFake.transform.GetChild(0).gameObject.activeSelf);
                panel.ImageFake.GetComponent<Button>().onClick.Invoke();
                Until(() => panel == null);
            }
            // Three fake stickers tapped in all give 3.
            Assert.Equal(3, HomeManager.indexStickerFake);
        }

        [Fact]
        public void SpinnerShowsUnderThePopupRootOrAGivenParentAndHides()
        {
            // Only Home's objects are built, without Home or a login.
            PlayerLoop.Build(BuildHome);
            WaitingCycle.WaitingForResponse();
            WaitingCycle spinner = WaitingCycle.Instance;
            // With no parent given, the spinner goes under the popup root.
            Assert.Equal("PopupRoot", spinner.transform.parent.gameObject.tag);
            Assert.True(spinner.load.activeInHierarchy);
            WaitingCycle.HideCycle();
            Assert.False(spinner.load.activeSelf);
            Transform top = home.canvas2.transform;
            PlayerLoop.Build(() => Child("Panel", top));
            WaitingCycle.WaitingForResponse(top);
            // Panel is child 0 of top, so the spinner's load goes after it at index 1.
            Assert.Equal((top, 1), (spinner.load.transform.parent, spinner.load.transform.GetSiblingIndex()));
            Assert.True(spinner.load.activeInHierarchy);
            WaitingCycle.HideCycle();
            Assert.False(spinner.load.activeSelf);
            // Later calls reuse the one spinner.
            Assert.Same(spinner, WaitingCycle.Instance);
        }

        [Fact]
        public void FullScreenOfferOpensThePurchaseOverTheAccountPanelAndHidesItself()
        {
            Home();
            // Builds a fresh offer each time, so the Vietnamese and English cases each start from
            // a new one.
            PopUpFull Offer()
            {
                PopUpFull o = null;
                PlayerLoop.Build(() =>
                {
                    o = Make<PopUpFull>("PopUpFull", home.canvas2.transform);
                    o.gameObject.AddComponent<Image>();
                    (o.popUpVn, o.PopupEn) = (Make<Image>("Picture", o.transform), Picture());
                    Btn("Close", o.transform);
                });
                PlayerLoop.Frame();
                return o;
            }
            PopUpFull offer = Offer();
            // In Vietnamese the offer keeps its own picture and leaves the sprite unset.
            Assert.Null(offer.popUpVn.sprite);
            offer.OnClickLink();
            // The banner source the purchase panel receives is this exact string.
            Assert.Equal("PoupFull", APIRequest.source_banner);
            // The condition is never true, so RunUntil runs frames for its full 0.6 limit and its
            // result is ignored.
            PlayerLoop.RunUntil(() => false, 0.6f);
            // The purchase panel opens over the account panel.
            Assert.Equal("Cod(Clone)", LastName(Panel));
            Assert.False(home.isBackHome);
            Assert.Contains(FirebaseAnalytics.loggedEvents, e => e.name == "cod" && (string)e.parameters[0].Value == "ClickPopUpFull");
            // The offer hides its image and both children but stays alive until its close handler
            // runs.
            Assert.False(offer.GetComponent<Image>().enabled || offer.transform.GetChild(0).gameObject.activeSelf || offer.transform.GetChild(1).gameObject.activeSelf);
            offer.OnClickDestroy();
            PlayerLoop.Frame();
            // The close handler destroys the offer.
            Assert.True(offer == null);

            // A new offer built in English shows PopupEn in its picture.
            LeanLocalization.CurrentLanguage = "English";
            offer = Offer();
            Assert.Same(offer.PopupEn, offer.popUpVn.sprite);
        }
    }
}
