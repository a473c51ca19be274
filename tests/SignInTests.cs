/*
 * Drives the app's mobile and PC sign-up and sign-in flows end to end, with each test starting on
 * a freshly built login scene. The constructor starts the in-process server, builds the popup and
 * spinner prefabs, registers the Home and Login scenes and opens Login. BuildLogin assembles that
 * scene by reflection through Fill, then hides its panels with Off, so only the controllers' own
 * Show calls make anything appear. Tests call controller methods the way buttons would, then pump
 * frames with Until until the server's reply lands, reading one-time codes straight from the
 * shared Store under its lock.
 */
using System;
using System.Linq;
using System.Reflection;
using GameServer;
using Lean.Localization;
using Microsoft.AspNetCore.Builder;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Sign-up and sign-in through RegisterLoginController and PCRegisterLogin in the
    /// login scene, against the game server stand-in started in-process on a free loopback port.
    /// </summary>
    public class SignInTests : PlayerTest
    {
        /// <summary>
        /// Ten-digit local number that kid01 has already verified; the tests expect it shown as
        /// +84912345678, with the leading zero replaced by the country code.
        /// </summary>
        const string Kid = "0912345678";
        // Fields holding prefabs, which the scene does not hold as objects.
        static readonly string[] prefabs = { "PanelDangKyMua", "PanelDangKyMuaPrefab", "PopUpPhone" };
        /// <summary>
        /// Reassigned by BuildLogin each time the Login scene loads, so after Open these point at
        /// the new scene's objects, not the old ones.
        /// </summary>
        RegisterLoginController rlc;
        RegisterLoginForm f;
        PCRegisterLogin pc;

        /// <summary>
        /// The server reads and writes this object while handling requests; the tests lock it
        /// before changing it or reading codes from it.
        /// </summary>
        static Store store => GameServerHost.Store;

        public SignInTests()
        {
            StartServer();
            Setup();
        }

        public override void Dispose()
        {
            // The count is taken before base.Dispose and asserted after it, so a nonzero count
            // fails the test only once teardown has run.
            int thrown = PlayerLoop.exceptions.Count;
            base.Dispose();
            // No script threw along the way.
            Assert.Equal(0, thrown);
        }

        /// <summary>The host's part: the spinner and dialog prefabs, the Home and login scenes; then the login scene is opened.</summary>
        void Setup()
        {
            // Prefabs are built inside the loop and then registered by name for Resources lookups;
            // the popup's dialog objects start hidden.
            PlayerLoop.Build(() =>
            {
                // Fill creates the spinner's load object along with its other object fields; it is
                // switched off so the spinner reads as idle until a request shows it.
                var spinner = Fill(GameObject.NewPrefab("CircleLoading").AddComponent<WaitingCycle>());
                spinner.load.SetActive(false);
                var popup = Fill(GameObject.NewPrefab("PopupManager").AddComponent<PopupManager>());
                // Fill skips array fields, so the dialog text and title arrays are set by hand;
                // Dialog reads element 0 of the text array.
                popup.dialogText = new[] { Label("Text", popup.transform) };
                popup.dialogTitle = new[] { Label("Title", popup.transform) };
                Off(popup.background, popup.okDialogObject, popup.yesNoDialogObject);
                Resources.Register("CircleLoading", spinner.gameObject);
                Resources.Register("PopupManager", popup.gameObject);
            });
            // Home is only a bare canvas tagged as the popup root, because the tests only check
            // that it has loaded.
            SceneManager.Register("Home", () => new GameObject("Canvas") { tag = "PopupRoot" });
            // BuildLogin runs on every load of Login, rebuilding rlc, f and pc.
            SceneManager.Register("Login", BuildLogin);
            Open();
        }

        void Open()
        {
            SceneManager.LoadScene("Login");
            // One frame lets the new scene's objects start before a test drives them.
            PlayerLoop.Frame();
        }

        /// <summary>The login scene: the app's lasting objects, and every form the controllers reach, hidden until shown.</summary>
        void BuildLogin()
        {
            // The app's lasting objects are made before the controllers so that they can be found
            // when the controllers start.
            foreach (Type t in new[] { typeof(APIRequest), typeof(SoundManager), typeof(UsingFirebaseAnalytic) })
            {
                Fill(new GameObject(t.Name).AddComponent(t));
            }
            Transform canvas = new GameObject("Canvas") { tag = "PopupRoot" }.transform;
            // Fill recurses through the form tree, so f and all its nested panels exist once this
            // returns.
            rlc = Fill(Make<RegisterLoginController>("RegisterLogin", canvas));
            f = rlc.form;
            // The fields Fill skips by name get prefab objects, so showing them adds clones;
            // PackageScreen looks for the "(Clone)" name.
            rlc.PanelDangKyMua = f.package.PanelDangKyMuaPrefab = GameObject.NewPrefab("PanelDangKyMua");
            f.profile.phone.PopUpPhone = GameObject.NewPrefab("PopUpPhone");
            BottomForm bar = f.recommend.bottom;
            // Fill leaves arrays empty, so these are built here: four level images and three
            // connecting lines, which the recommend bar colours and fills for the chosen level.
            bar.levels = Enumerable.Range(0, 4).Select(i => Make<Image>("Level" + i, bar.transform)).ToArray();
            bar.lines = Enumerable.Range(0, 3).Select(i => Make<Image>("Line" + i, bar.transform)).ToArray();
            pc = Fill(Make<PCRegisterLogin>("PCRegisterLogin", canvas));
            // PCRegisterLogin reads an error label before showing its object, and GetComponentInChildren
            // skips inactive objects, so these stay active with empty labels.
            Label("Text", pc.form.login._errorObj.transform);
            Label("Text", pc.form.activeCode._error.transform);

            PhoneForm phone = f.profile.phone;
            LoginForm l = f.login;
            ConfirmInfomation c = l.confirm;
            // Each panel the flows can open is switched off here, so Shown reports only what the
            // controllers themselves opened.
            Off(f.profile, f.recommend, f.login, f.package, f.profile.level, phone, phone.step2, phone.errorPhone, phone.errorOTP,
                l.type_1, l.type_1.errror, l.type_1.panelVoucher_PhoneNumbers, l.type_2, l.type_2.panel_2, l.type_2.errrorPhone, l.type_2.errorOTP,
                l.type_3, l.type_3.activeFail, l.type_3.successPanel, l.type_3.oldCodePanel, l.type_3.otpPanel, l.type_3.otpPanel.errorOTP,
                c, c.panel_1st.errorText, c.panel_2nd, c.panel_2nd.errorPhone, c.panel_3rd, c.panel_3rd.errorOTP, c.cancelConfirmPhone,
                pc.form.activeCode, pc.form.activeCode._panelSuccess, pc.form.confirmInfo, pc.form.forgotPass);
        }

        /// <summary>Gives every empty object field that the app's classes declare a child object of its type, as the scene would.</summary>
        static T Fill<T>(T c) where T : Component
        {
            // Only public instance fields are walked. TMP_Text is abstract, so fields of that type
            // are given a TextMeshProUGUI instead.
            foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = field.FieldType == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : field.FieldType;
                // A field is skipped if it is declared outside the app's assembly, already set, of
                // an abstract type, or named in prefabs. Otherwise a GameObject field gets a bare
                // child named after the field, and a component field gets a child holding that
                // component, filled in turn; for example, rlc.form becomes a child named "form"
                // with a RegisterLoginForm whose own fields are filled the same way.
                if (field.DeclaringType.Assembly != typeof(APIRequest).Assembly || field.GetValue(c) != null || t.IsAbstract || prefabs.Contains(field.Name)) continue;
                if (t == typeof(GameObject)) field.SetValue(c, Child(field.Name, c.transform));
                else if (typeof(Component).IsAssignableFrom(t)) field.SetValue(c, Fill(Child(field.Name, c.transform).AddComponent(t)));
            }
            return c;
        }

        static void Off(params Object[] items)
        {
            // Components are switched off through their gameObject, and any other object type
            // fails the cast.
            foreach (Object o in items) (o as GameObject ?? ((Component)o).gameObject).SetActive(false);
        }

        /// <summary>
        /// Uses activeInHierarchy, so a panel under a hidden parent counts as not shown even when
        /// its own flag is on.
        /// </summary>
        static bool Shown(Object o) => (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy;

        static bool Home() => SceneManager.GetSceneByName("Home").isLoaded;

        /// <summary>
        /// Pumps frames until done holds, and fails the test if RunUntil reaches its limit of 30
        /// first.
        /// </summary>
        static void Until(Func<bool> done) => Assert.True(PlayerLoop.RunUntil(done, 30f));

        static string Otp(string phone)
        {
            // Returns the code the server last stored for that phone, read under the same lock the
            // tests use for other store access.
            lock (store) return store.LastOtp(phone);
        }

        static string Phrase(string key) => LeanLocalization.GetTranslationText(key);

        /// <summary>
        /// Tests read server messages that appear in the popup from its first text label.
        /// </summary>
        static string Dialog => PopupManager.Instance.dialogText[0].text;

        /// <summary>
        /// The store's user whose id the app saved in PlayerPrefs, looked up fresh on each use.
        /// </summary>
        static User Me => store.ById(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID));

        /// <summary>Trial sign-up up to the phone step: account made, birthday and level chosen.</summary>
        PhoneForm Profile(int level)
        {
            // ShowRegister creates the account through the server, so the profile panel appears
            // only after the reply; the later steps switch panels at once.
            rlc.ShowRegister();
            Until(() => Shown(f.profile));
            f.profile.date.calendar.selectedDate = new DateTime(2016, 3, 4);
            rlc.GetBirthday();
            Assert.True(!Shown(f.profile.date) && Shown(f.profile.level));
            rlc.GetLevel(level);
            Assert.True(!Shown(f.profile.level) && Shown(f.profile.phone) && Shown(f.profile.top.notNow));
            // Once a level is chosen, the progress bar is full.
            Assert.Equal(1f, f.profile.top.progress.fillAmount);
            return f.profile.phone;
        }

        [Fact]
        public void PasswordSignIn()
        {
            UserNameAndPasswordController t1 = f.login.type_1;
            // These are the store's own objects, so updates the server makes show in them without
            // another lookup.
            User partner = store.ByName("partner01"), kid = store.ByName("kid01");
            rlc.ShowLogin();
            rlc.ShowLoginType_1();
            t1.username.text = "kid01";
            rlc.LoginByUserNameAndPassword();
            // An empty password is refused at once: no request, so no spinner.
            Assert.True(Shown(t1.errror) && !WaitingCycle.Instance.load.activeSelf);
            Assert.Equal(Phrase("message/incorrectUsernamePassword"), t1.errror.text);
            t1.password.text = "654321";
            rlc.LoginByUserNameAndPassword();
            // A wrong password reaches the server, and its text replaces the local message.
            Until(() => t1.errror.text == "Wrong username or password");

            // A partner account gives a phone to the partner service: a message, already VIP, then linked.
            t1.username.text = "partner01";
            t1.password.text = "123456";
            rlc.LoginByUserNameAndPassword();
            // The partner account is held on the phone panel instead of going Home.
            Until(() => Shown(t1.panelVoucher_PhoneNumbers));
            t1.inputPhone.text = "12345";
            rlc.LoginFrom_SollabexTHService();
            // A five-digit number comes back as a dialog carrying the server's text.
            Until(() => Dialog == "Invalid phone number");
            // VIP days are set straight in the store to get the already-VIP refusal, then cleared
            // so that the third try links the phone.
            lock (store) store.SetVipDays(partner.id, 30);
            rlc.LoginFrom_SollabexTHService();
            Until(() => Dialog == Phrase("message/isVIPAccount"));
            lock (store) store.SetVipDays(partner.id, 0);
            t1.inputPhone.text = "0987654321";
            rlc.LoginFrom_SollabexTHService();
            Until(Home);
            // Linking saved the phone and cleared the partner flag, and the app saved that user's
            // id.
            Assert.Equal(("0987654321", false, partner.id), (partner.phone, partner.partner, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID)));

            Open();
            rlc.ShowLoginType_1();
            // Padding and an inner space in the username, and a trailing space in the password,
            // still sign in as kid01.
            f.login.type_1.username.text = " kid 01";
            f.login.type_1.password.text = "123456 ";
            rlc.LoginByUserNameAndPassword();
            Until(Home);
            // The app keeps the id, token and profile id in PlayerPrefs, and each must match the
            // seeded kid01.
            Assert.Equal((kid.id, kid.token, kid.profile.id), (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID), PlayerPrefs.GetString(DataInfo.KEY_TOKEN), PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID)));
            Assert.Equal("kid01", APIRequest.instance.userInfo.info.username);
        }

        [Fact]
        public void TrialSignUpSavesAPhoneAndGoesHome()
        {
            int before = store.Users.Count;
            PhoneForm phone = Profile(1);
            // Trial sign-up added exactly one user, and the token saved locally is that user's.
            Assert.Equal((before + 1, Me.token), (store.Users.Count, PlayerPrefs.GetString(DataInfo.KEY_TOKEN)));
            // The picked birthday is logged in year-month-day form.
            Assert.Contains("2016-03-04", Debug.lines);
            phone.inputPhone.text = "0955555555";
            rlc.GetPhoneNumbers();
            Until(Home);
            // A phone saved without a code stays unvalidated (0).
            Assert.Equal(("0955555555", 0), (Me.phone, Me.phone_validated));
        }

        [Fact]
        public void TrialSignUpSendsThePickedBirthday()
        {
            rlc.ShowRegister();
            Until(() => Shown(f.profile));
            f.profile.date.calendar.selectedDate = new DateTime(2018, 2, 3);
            rlc.GetBirthday();
            // Until waits for the server's update to reach the stored profile.
            Until(() => Me.profile.birthday == "2018-02-03");
        }

        [Fact]
        public void PhoneAndCodeSignIn()
        {
            PhoneNumbersController t2 = f.login.type_2;
            rlc.ShowLogin();
            rlc.ShowLoginType_2(1);
            t2.inputPhone.text = Kid;
            rlc.GetNumbers();
            Until(() => Shown(t2.panel_2));
            // The code-sent text names the number in +84 form.
            Assert.EndsWith("<b>+84912345678</b>.", t2.toPhoneNumbers.text);
            string first = Otp(Kid);
            rlc.ReSendOTP(1);
            // Resending replaces the stored code, so the loop waits until the code differs from
            // the first one.
            Until(() => Otp(Kid) != first);
            // Picks a code that is sure to differ from the current one: 111111 if the current code
            // is 000000, otherwise 000000.
            t2.otp.text = Otp(Kid) == "000000" ? "111111" : "000000";
            rlc.AuthToLogin();
            Until(() => t2.errorOTP.text == "The code is wrong or has expired");
            t2.otp.text = Otp(Kid);
            rlc.AuthToLogin();
            Until(Home);
            Assert.Equal(store.ByName("kid01").id, APIRequest.instance.userInfo.info.id);
        }

        [Fact]
        public void ActivationCodeThenAnotherPhoneByCode()
        {
            // A 365-day code already bound to a phone, which the confirm panel later shows
            // read-only.
            lock (store) store.AddActiveCode("VIP-365", 365, "0987654321");
            ActiveCodeController t3 = f.login.type_3;
            ConfirmInfomation c = f.login.confirm;
            rlc.ShowLogin();
            rlc.ShowLoginType_3(false);
            t3.activeCode.text = "VIP-365";
            rlc.LoginByActiveCode();
            // The confirm button is disabled while the request is in flight and is enabled again
            // along with the success panel.
            Assert.False(t3.confirm.enabled);
            Until(() => Shown(t3.successPanel));
            Assert.True(t3.confirm.enabled);
            Assert.Equal(("Activated: 365 VIP days", 365), (t3.successPanel.message.text, Me.days_vip));

            rlc.GoToConfirmUserPanel();
            Assert.True(Shown(c.panel_1st) && !Shown(t3) && Shown(c.panel_1st.acceptNow));
            // The phone bound to the code fills the first panel and cannot be edited there.
            Assert.Equal(("0987654321", false), (c.panel_1st.inputNumbers.text, c.panel_1st.inputNumbers.interactable));
            rlc.CancelUpdateUserInfo();
            // Cancelling asks first; choosing to stay closes that prompt and keeps the confirm
            // panel.
            Assert.True(Shown(c.cancelConfirmPhone));
            rlc.OnClickStayConfirmPhone();
            Assert.False(Shown(c.cancelConfirmPhone));
            rlc.ChangeAnotherPhoneNumbers();
            c.panel_2nd.intputNumbers.text = "0977777777";
            // A different phone is checked by a code sent to that phone.
            rlc.VerifyPhoneFromUserInput(1);
            Until(() => Shown(c.panel_3rd));
            Assert.EndsWith("<b>+84977777777</b>.", c.panel_3rd.content.text);
            c.panel_3rd.inputOTP.text = Otp("0977777777");
            rlc.Auth_ActiveCode();
            Until(Home);
            // The new phone is stored as validated and the account is marked active with "1".
            Assert.Equal(("0977777777", 1, "1"), (Me.phone, Me.phone_validated, Me.active_state));
        }

        [Fact]
        public void PackageScreen()
        {
            rlc.ShowPanelPackage();
            Assert.True(Shown(f.package) && !Shown(f.onBoarding));
            rlc.OnClickPackage_ActiveCode();
            // isShowMKH marks that the code screen was opened from the package screen, so going
            // back returns there rather than to login.
            Assert.True(Shown(f.login.type_3) && rlc.isShowMKH);
            rlc.BackFromType_3();
            Assert.True(Shown(f.package) && !Shown(f.login));
            f.package.OnClickDangKyMua();
            // Buying from this screen tags the request source as onboarding.
            Assert.Equal("onboarding", APIRequest.source_banner);
            // The purchase panel is added as a clone under the package panel.
            Assert.Contains(f.package.transform.Cast<Transform>(), t => t.name == "PanelDangKyMua(Clone)");
            f.package.OnClickZalo();
            f.package.OnClickYoutube();
            rlc.MakePhoneCall();
            // The three contact actions each open one URL, recorded in call order.
            Assert.Equal(new[] { "https://zalo.me/0000000000000000000", "https://www.youtube.com/watch?v=VIDEO_ID", "tel:+84000000000" }, Application.openedURLs);
            rlc.BackFromPanelPackage();
            Assert.True(Shown(f.onBoarding) && !Shown(f.package));
            LeanLocalization.CurrentLanguage = "English";
            rlc.ShowLogin();
            // ShowLogin opens nothing while English is the language; under Vietnamese it opens the
            // login panel and hides onboarding.
            Assert.False(Shown(f.login));
            LeanLocalization.CurrentLanguage = "Vietnamese";
            rlc.ShowLogin();
            Assert.True(Shown(f.login) && !Shown(f.onBoarding));
        }

        [Fact]
        public void PcPanel()
        {
            PCForm p = pc.form;
            // The error labels are reached through the objects BuildLogin kept active.
            TMP_Text loginError = p.login._errorObj.GetComponentInChildren<TMP_Text>();
            pc.OnClickPCForgotPassword();
            Assert.True(Shown(p.forgotPass) && !Shown(p.login));
            pc.OnClickBackBtn();
            pc.PCLoginByUserNameAndPassword();
            // An empty form fails at once with the local Vietnamese message, without waiting for a
            // reply.
            Assert.Equal("Đăng nhập không thành công. Vui lòng thử lại", loginError.text);
            p.login._inputUsername.text = "kid01";
            p.login._inputPassword.text = "654321";
            pc.PCLoginByUserNameAndPassword();
            Until(() => loginError.text == "Wrong username or password");

            pc.PCShowActiveCode();
            Assert.True(Shown(p.activeCode) && !Shown(p.login));
            TMP_Text codeError = p.activeCode._error.GetComponentInChildren<TMP_Text>();
            p.activeCode._code.text = "NOPE-1";
            pc.PCLoginByActiveCode();
            Until(() => codeError.text == "This activation code does not exist");
            lock (store) store.AddActiveCode("PC-30", 30, "0966666666");
            // The spaces around the code are trimmed before it is checked.
            p.activeCode._code.text = " PC-30 ";
            pc.PCLoginByActiveCode();
            Until(() => Shown(p.activeCode._panelSuccess));
            pc.GoToConfirmPanel();
            Assert.True(Shown(p.confirmInfo) && !Shown(p.activeCode));
            p.confirmInfo._fullName.text = "Le Van Cuong";
            p.confirmInfo._phone.text = "0966666666";
            p.confirmInfo._address.text = "Hue";
            pc.ConfirmUserInfo();
            Until(Home);
            Assert.Equal(("0966666666", "1", 30), (Me.phone, Me.active_state, Me.days_vip));

            Open();
            // After Open the scene is new, so pc is read again and not kept in a local.
            pc.form.login._inputUsername.text = "kid01";
            pc.form.login._inputPassword.text = "123456";
            pc.PCLoginByUserNameAndPassword();
            Until(Home);
            Assert.Equal("kid01", Me.username);
        }

        [Fact]
        public void PcConfirmFormSavesNameAndAddress()
        {
            PCConfirmUserInfo c = pc.form.confirmInfo;
            lock (store) store.AddActiveCode("PC-7", 7, "0966666666");
            pc.PCShowActiveCode();
            pc.form.activeCode._code.text = "PC-7";
            pc.PCLoginByActiveCode();
            Until(() => Shown(pc.form.activeCode._panelSuccess));
            pc.GoToConfirmPanel();
            (c._fullName.text, c._phone.text, c._address.text) = ("Le Van Cuong", "0966666666", "Hue");
            pc.ConfirmUserInfo();
            Until(Home);
            // The name and address from the confirm form are saved to the account.
            Assert.Equal(("Le Van Cuong", "Hue"), (Me.full_name, Me.address));
        }

        [Fact]
        public void ShortPhoneNumbersAreRefusedAndNotNowShowsTheChosenLevel()
        {
            PhoneForm phone = Profile(2);
            // Four digits are refused locally, with no wait.
            phone.inputPhone.text = "0912";
            rlc.GetPhoneNumbers();
            Assert.True(Shown(phone.errorPhone));
            Assert.Equal(Phrase("message/incorrectPhoneNumber"), phone.errorPhone.text);
            rlc.OnClickNotNow();
            Assert.True(Shown(f.recommend) && !Shown(f.profile));
            // Level 2 colours the third of the four indicators blue and fills the two lines before
            // it: white, white, blue, white, and then 1, 1, 0.
            Color blue = ColorChange.ToColor("00A0D4"), white = ColorChange.ToColor("FFFFFF");
            Assert.Equal(new[] { white, white, blue, white }, f.recommend.bottom.levels.Select(i => i.color));
            Assert.Equal(new[] { 1f, 1f, 0f }, f.recommend.bottom.lines.Select(i => i.fillAmount));

            rlc.ShowLogin();
            rlc.ShowLoginType_2(1);
            f.login.type_2.inputPhone.text = "0912";
            rlc.GetNumbers();
            Assert.Equal(Phrase("message/incorrectPhoneNumber"), f.login.type_2.errrorPhone.text);
        }

        [Fact]
        public void ShortAndWrongCodesAreRefusedUntilTheRightOne()
        {
            // kid01 has verified this phone: the dialog's "verify" (its no answer) sends a code.
            PhoneForm phone = Profile(0);
            phone.inputPhone.text = Kid;
            rlc.GetPhoneNumbers();
            Until(() => Dialog == Phrase("message/isVerifiedPhone"));
            // DismissDialog(false) gives the dialog's no answer.
            PopupManager.Instance.DismissDialog(false);
            Until(() => Shown(phone.step2));
            Assert.EndsWith("<b>+84912345678</b>.", phone.toPhoneNumbers.text);
            // Two digits are refused locally before any request.
            phone.inputOTP.text = "12";
            rlc.AuthenticatePhoneNumbers();
            Assert.Equal(Phrase("message/incorrectOTP"), phone.errorOTP.text);
            phone.inputOTP.text = Otp(Kid) == "000000" ? "111111" : "000000";
            rlc.AuthenticatePhoneNumbers();
            Until(() => phone.errorOTP.text == "The code is wrong or has expired");
            string first = Otp(Kid);
            rlc.ReSendOTP(0);
            Until(() => Otp(Kid) != first);
            phone.inputOTP.text = Otp(Kid);
            rlc.AuthenticatePhoneNumbers();
            Until(Home);
            // The new account takes Kid as a validated phone, and kid01 is left with an empty
            // phone.
            Assert.Equal((Kid, 1, ""), (Me.phone, Me.phone_validated, store.ByName("kid01").phone));
        }

        [Fact]
        public void UnknownAndUsedActivationCodes()
        {
            ActiveCodeController t3 = f.login.type_3;
            rlc.ShowLogin();
            rlc.ShowLoginType_3(false);
            // A code made only of symbols gets the general failure text locally.
            t3.activeCode.text = "-!?";
            rlc.LoginByActiveCode();
            Assert.Equal(Phrase("activeCode/activatedFail_message"), t3.activeFail.message.text);
            t3.activeCode.text = "NOPE-1";
            rlc.LoginByActiveCode();
            Until(() => t3.activeFail.message.text == "This activation code does not exist");

            // Used once with its attached phone accepted as it is...
            lock (store) store.AddActiveCode("ONCE-90", 90, "0987654321");
            t3.activeCode.text = "ONCE-90";
            rlc.LoginByActiveCode();
            Until(() => Shown(t3.successPanel));
            rlc.GoToConfirmUserPanel();
            rlc.AcceptNow();
            Until(Home);
            // Kept so that the second sign-in can be checked against this account.
            int owner = Me.id;

            // ...then tried again: its phone, masked, gets a code that signs its owner in.
            Open();
            // Open rebuilt the scene, so the controller is fetched again from the new f.
            t3 = f.login.type_3;
            rlc.ShowLogin();
            rlc.ShowLoginType_3(false);
            t3.activeCode.text = "ONCE-90";
            rlc.LoginByActiveCode();
            Until(() => Shown(t3.oldCodePanel));
            // The owner's phone is shown with its middle digits masked: 0987654321 appears as
            // 0987***321.
            Assert.Equal("0987***321", t3.oldCodePanel.content.text);
            rlc.ConfirmUsedActiveCode();
            Until(() => Shown(t3.otpPanel));
            Assert.EndsWith("<b>+84987***321</b>.", t3.otpPanel.content.text);
            t3.otpPanel.inputOTP.text = "12";
            rlc.Auth_UsedActiveCode();
            Assert.Equal(Phrase("message/incorrectOTP"), t3.otpPanel.errorOTP.text);
            t3.otpPanel.inputOTP.text = Otp("0987654321");
            rlc.Auth_UsedActiveCode();
            Until(Home);
            Assert.Equal(owner, APIRequest.instance.userInfo.info.id);
        }

        [Fact]
        public void EnglishABChoiceIsKeptAcrossRuns()
        {
            // The A/B offer is tried under English.
            LeanLocalization.CurrentLanguage = "English";
            // Reports whether registration showed the purchase panel rather than going straight
            // Home.
            bool Offered()
            {
                rlc.ShowRegister();
                Until(() => Home() || rlc.transform.Cast<Transform>().Any(t => t.name == "PanelDangKyMua(Clone)"));
                return !Home();
            }
            bool first = Offered();
            // The choice is stored as 1 or 2, with 2 meaning the panel was offered; FileBasedPrefs
            // keeps it across PlayerLoop.Reset.
            int choice = FileBasedPrefs.GetInt("ABTest");
            Assert.Equal(first ? 2 : 1, choice);

            // The next run on this device keeps the choice; the other stored choice gives the other outcome.
            PlayerLoop.Reset();
            Setup();
            Assert.Equal(first, Offered());
            // Subtracting from 3 swaps the stored choice: 1 becomes 2 and 2 becomes 1.
            FileBasedPrefs.SetInt("ABTest", 3 - choice);
            PlayerLoop.Reset();
            Setup();
            Assert.Equal(!first, Offered());
        }
    }
}
