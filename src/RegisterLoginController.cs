/*
 * Runs the register and login panels of the onboarding scene. Each button handler reads fields
 * under `form`, checks the connection and simple length rules, shows the WaitingCycle spinner,
 * then starts an APIRequest coroutine. That coroutine's callback sets an error text, opens the
 * next panel or loads the "Home" scene. The flows share fields, mainly phoneNumbers, which the OTP
 * request, the OTP check and the phone login or update calls all read, so the handler that sets it
 * must run before the one that verifies it. Registration moves through account creation, birthday,
 * level and phone steps, and login offers username/password, phone OTP and activation-code paths.
 */
using Cysharp.Threading.Tasks;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Lean.Localization;
using static PopupManager;
using Facebook.Unity;

/// <summary>
/// MonoBehaviour attached in the onboarding scene. Its public methods are wired to UI buttons, and
/// its private methods are request callbacks, which run later on the main thread when the
/// coroutines finish.
/// </summary>
public class RegisterLoginController : MonoBehaviour
{
	/// <summary>
	/// Root of every panel used here (profile, login, onBoarding, package, recommend). All inputs
	/// and error labels are reached through it, so it must be assigned before any handler runs.
	/// </summary>
	public RegisterLoginForm form;

	public GameObject BtnNhapMaKichHoat, TextDangNhap;

	/// <summary>
	/// levelProfile is written only by GetLevel and read only by OnClickNotNow, which passes it to
	/// the recommend form's colour and line setters.
	/// </summary>
	[Header("File name is corressponding to Initial Level in Profile Form")]
	private int levelProfile;

	//false la show tu home, true la show tu login
	public bool isShowMKH = false;

	/// <summary>
	/// Date string from the profile calendar, set in GetBirthday and sent straight to the profile
	/// update request.
	/// </summary>
	private string birthday = "";

	/// <summary>
	/// Phone number that the current flow is verifying. It is set from validated input, from
	/// userInfo.info.attach_phone, or from the active-code reply, and every OTP send, resend and
	/// check call reads it.
	/// </summary>
	private string phoneNumbers = "";

	/// <summary>
	/// Username kept between LoginType_1Success and LoginFrom_SollabexTHService, which run on
	/// separate button presses.
	/// </summary>
	private string glob_username = "";

	bool isReview;
	public TMP_Text textLogin;

	/// <summary>
	/// Prefab created as a child of this object when the non-Vietnamese A/B branch picks the
	/// purchase panel.
	/// </summary>
	public GameObject PanelDangKyMua;

	//Begin Common functions --------------------------------------------------------------------------------------
	void Start()
	{
		// Records the first onboarding view when the component starts, once per scene load.
		UsingFirebaseAnalytic.instance.OnboardingView("step1");
	}
	//End Common functions --------------------------------------------------------------------------------------

	//Begin Data ---------------------------------------------------------------------------------------------------
	private string GetDeviceID()
	{
		string deviceId = "";
		// On platforms without a device identifier, the result stays the empty string, and that
		// empty string is what the create, login and active-code requests send.
		if (SystemInfo.deviceUniqueIdentifier != SystemInfo.unsupportedIdentifier)
		{
			deviceId = SystemInfo.deviceUniqueIdentifier;
			Debug.Log("deviceUniqueIdentifier: " + deviceId);
		}
		else
		{
			Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
		}
		return deviceId;
	}

	private string GetOperatingSystem()
	{
		// Returned as Unity reports it, with no mapping, and passed to CreateNewUser's request.
		string OS = SystemInfo.operatingSystem;
		Debug.Log("operatingSystem: " + OS);
		return OS;
	}

	private string GetDeviceModel()
	{
		string deviceModel = "";
		// The model is returned when the platform supports it; otherwise the result is an empty string.
		if (SystemInfo.deviceModel != SystemInfo.unsupportedIdentifier)
		{
			deviceModel = SystemInfo.deviceModel;
			Debug.Log("deviceModel: " + deviceModel);
		}
		else
		{
			Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
		}
		return deviceModel;
	}

	private string GetPlatform()
	{
		// Maps the runtime to the platform tag that the phone update requests send. Any other
		// runtime, such as the editor or macOS, falls through to "pc".
		Debug.Log("Appplication" + Application.platform);
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				return "ios";
			case RuntimePlatform.WindowsPlayer:
				return "pc";
			case RuntimePlatform.Android:
				return "android";
		}
		return "pc";
	}

	private string GetAppVersion()
	{
		// Windows always reports "1.0", iOS and Android report the build version, and every other
		// runtime gets an empty string.
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				return Application.version;
			case RuntimePlatform.WindowsPlayer:
				return "1.0";
			case RuntimePlatform.Android:
				return Application.version;
		}
		return "";
	}
	//End Data ---------------------------------------------------------------------------------------------------

	//Begin Register Controller --------------------------------------------------------------------------------------

	private void CreateNewUser()
	{
		// Creates the account with a fixed birth date string, device identifiers from the helpers
		// above and the device fields cached on APIRequest. The spinner shown here is hidden only
		// in StartConfirmPhone.
		WaitingCycle.WaitingForResponse();

		// The spinner stays up until StartConfirmPhone runs with the result.
		StartCoroutine(APIRequest.instance.ApiCreateNewUser("2015-05-05", GetDeviceID(), 1, GetDeviceModel(),
			GetOperatingSystem(), APIRequest.instance.deviceName, APIRequest.instance.deviceModel,
			APIRequest.instance.ramdevice, APIRequest.instance.screenSize,
			APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, StartConfirmPhone));
	}

	private void StartConfirmPhone(bool result)
	{
		// The spinner is hidden on both results, but the next step opens only on success. After a
		// failure the user stays on onboarding with no message.
		WaitingCycle.HideCycle();
		if (result)
		{
			SetUIUpdatePhoneForExistUser();
		}
	}

	private void SetUIUpdatePhoneForExistUser()
	{
		// Vietnamese users go to the profile form, starting with the phone error cleared. All
		// other languages skip the profile and pass through a persisted A/B choice stored under
		// "ABTest".
		if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
		{
			var content = form.profile;
			content.phone.errorPhone.text = "";
			content.phone.errorPhone.gameObject.SetActive(false);
			content.gameObject.SetActive(true);
			UsingFirebaseAnalytic.instance.TrialAccountView();
		}
		else
		{
			// "ABTest" holds 0 until this device is first assigned. The choice uses the parity of
			// DateTime.Now.Second (0–59): at second 42 the value is even, so 2 is stored and the
			// purchase panel opens; at second 43, 1 is stored and Home loads. Later calls read the
			// stored value, so a device keeps its group.
			if (FileBasedPrefs.GetInt("ABTest", 0) == 0)
			{
				DateTime rightNow = DateTime.Now;
				int minute = rightNow.Second;
				Debug.Log("LogTime : " + minute);
				if (minute % 2 == 0)
				{
					FileBasedPrefs.SetInt("ABTest", 2);
					Instantiate(PanelDangKyMua, gameObject.transform);
					UsingFirebaseAnalytic.instance.IAPFirstView();
				}
				else
				{
					GoToHomeScene();
					FileBasedPrefs.SetInt("ABTest", 1);
				}
			}
			else if (FileBasedPrefs.GetInt("ABTest", 0) == 2)
			{
				// Group 2 sees the purchase panel on every later registration. Any stored value
				// other than 0 or 2 goes home.
				Instantiate(PanelDangKyMua, gameObject.transform);
				UsingFirebaseAnalytic.instance.IAPFirstView();
			}
			else
			{
				GoToHomeScene();
			}
		}
	}

	public void GetBirthday()
	{
		// The calendar's string format is what the server receives, with no parsing here.
		birthday = form.profile.date.calendar.GetStringDate();
		Debug.Log(birthday);
		// The account was made with a placeholder birthday; the picked one replaces it, the name and gender kept.
		UserProfile profile = APIRequest.instance.userInfo.users[0];
		// Needs userInfo.users to hold at least one profile, which the create-user call fills. The
		// empty callback means the UI moves to the level step without waiting for the update or
		// checking it.
		StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(profile.profile_name, birthday, profile.gender, new byte[0],
			GetIntPlayerPref(DataInfo.KEY_PROFILE_ID), GetStringPlayerPref(DataInfo.KEY_TOKEN), (res, res1) => { }));

		// Moves to the level step and sets the progress bar to half.
		ActiveWhenChooseBirthday();

		UsingFirebaseAnalytic.instance.CreatAccountStep_2();
	}

	public void GetLevel(int point)
	{
		// Called by the level buttons with the chosen value. The value is stored, not sent, and
		// the profile moves on to the phone step.
		levelProfile = point;
		ActiveWhenChooseLevel();
	}

	public void GetPhoneNumbers()
	{
		var phone = form.profile.phone;
		string numbers = phone.inputPhone.text;

		// The connection is checked before validation, so an offline user sees the network popup
		// even for a malformed number.
		if (!CheckInternetConnection.CheckConnectionNow())
		{
			PopupNetworkingWarning();
			return;
		}

		// Only a length of 8 or more characters is enforced. The number is stored in phoneNumbers
		// before UpdatePhoneNumbers, because that method reads the field rather than taking a
		// parameter.
		if (ValidateInputPhoneNumbers(numbers))
		{
			WaitingCycle.WaitingForResponse();
			phoneNumbers = numbers;

			UpdatePhoneNumbers();

			// Stops whatever prompt sound is playing once a valid number is sent.
			SoundManager.instance.StopfxSource();
		}
		else
		{
			SoundManager.instance.StopfxSource();
			// On invalid input the phone-entry prompt sound plays again alongside the localized
			// error.
			SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SDT);
			phone.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
			phone.errorPhone.gameObject.SetActive(true);
		}
	}

	private void UpdatePhoneNumbers()
	{
		// Missing prefs come back as -1 and an empty token (see the two helpers below). The flag 0
		// marks this first, unverified submit, whereas AuthenticatePhoneNumbers sends 1 after an
		// OTP check passes.
		int user_id = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
		StartCoroutine(APIRequest.instance.ApiUpdateUserPhone(user_id, phoneNumbers, token, GetPlatform(), GetAppVersion(), 0, MesOnUpdatePhone));
	}

	private int GetIntPlayerPref(string key)
	{
		// -1 is the "not stored" value for every int pref read here.
		return PlayerPrefs.GetInt(key, -1);
	}

	private string GetStringPlayerPref(string key)
	{
		// Empty string is the "not stored" value for every string pref read here.
		return PlayerPrefs.GetString(key, "");
	}

	private void MesOnUpdatePhone(bool res, string res1, int res2)
	{
		// res2 == 1 from the server leads to a verification dialog. Any other failure shows the
		// server text only when it is non-empty, so an empty message changes nothing on screen.
		var phone = form.profile.phone;

		if (res)
		{
			Debug.Log("Update user phone numbers success!");
			UsingFirebaseAnalytic.instance.CompletedRegistration();
			UsingFirebaseAnalytic.instance.FB_CompletedRegistration();
			GoToHomeScene();
		}
		else
		{
			if (res2 == 1)
			{
				string notiTitle = LeanLocalization.GetTranslationText("common/notification");
				string message = LeanLocalization.GetTranslationText("message/isVerifiedPhone");
				string close = LeanLocalization.GetTranslationText("common/skip");
				string confirm = LeanLocalization.GetTranslationText("common/verify");

				// Dismissing through this answer leaves the user on the phone step with nothing
				// sent.
				dialogAnswer ansYes = () =>
				{
					//skip
				};
				
				// This answer shows the spinner again and asks for an OTP to phoneNumbers.
				// ReceivedOTP hides it when the request answers.
				dialogAnswer ansNo = () =>
				{

					WaitingCycle.WaitingForResponse();

					StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, ReceivedOTP));
				};

				PopupManager.PopUpDialog(notiTitle, message, "", close, confirm, DialogType.YesNoDialog, null, ansYes, ansNo, "");
			}
			else if (!string.IsNullOrEmpty(res1))
			{
				phone.errorPhone.text = res1;
				phone.errorPhone.gameObject.SetActive(true);
				SoundManager.instance.StopfxSource();
				SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SDT);
			}
		}

		// Runs on every branch, so the spinner from GetPhoneNumbers is hidden even when the dialog
		// opens.
		WaitingCycle.HideCycle();
	}

	private void ReceivedOTP(bool res, string res2)
	{
		var phone = form.profile.phone;
		if (res)
		{
			// A successful send clears the old OTP and any stale error, then shows step2 with the
			// number it was sent to. A failure reports the server text under the phone field
			// instead.
			phone.inputOTP.text = null;
			phone.errorOTP.gameObject.SetActive(false);
			phone.SetTextToPhoneNumbers(phoneNumbers);
			phone.step2.SetActive(true);
		}
		else
		{
			phone.errorPhone.text = res2;
			phone.errorPhone.gameObject.SetActive(true);
		}
		WaitingCycle.HideCycle();
	}

	private void ActiveWhenChooseBirthday()
	{
		// Hides the date step, shows the level step, and sets progress to half.
		var content = form.profile;
		content.date.gameObject.SetActive(false);
		content.level.gameObject.SetActive(true);
		content.top.SetProgressValue(0.5f);
	}

	private void ActiveWhenChooseLevel()
	{
		// On the phone step, back is swapped for "not now" and progress is full, so the user can
		// skip but not return to the level choice.
		var content = form.profile;
		content.level.gameObject.SetActive(false);
		content.phone.gameObject.SetActive(true);
		content.top.back.gameObject.SetActive(false);
		content.top.notNow.gameObject.SetActive(true);
		content.top.SetProgressValue(1);
		content.top.SetTask2Color();
	}

	public void AuthenticatePhoneNumbers()
	{
		var phone = form.profile.phone;
		string otp = phone.inputOTP.text;

		// Order here: connection check, length check of at least 4 characters, OTP check, then the
		// verified phone update. Each later step runs only if the one before it passed.
		if (!CheckInternetConnection.CheckConnectionNow())
		{
			PopupNetworkingWarning();
			return;
		}

		if (ValidateInputOTP(otp))
		{
			WaitingCycle.WaitingForResponse();

			StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
			{
				if (res)
				{
					int user_id = GetIntPlayerPref(DataInfo.KEY_USER_ID);
					var token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
					// Flag 1 marks the number as verified. AuthenticateDone ignores the result of
					// this update.
					StartCoroutine(APIRequest.instance.ApiUpdateUserPhone(user_id, phoneNumbers, token,
						GetPlatform(), GetAppVersion(), 1, AuthenticateDone));
				}
				else
				{
					phone.errorOTP.text = res2;
					phone.errorOTP.gameObject.SetActive(true);
					// Only this failure branch hides the spinner. On success it stays up until the
					// Home load completes.
					WaitingCycle.HideCycle();
				}
			}));			
		}
		else
		{
			phone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
			phone.errorOTP.gameObject.SetActive(true);
		}
	}

	private void AuthenticateDone(bool res, string res1, int res2)
	{
		// Goes home whatever the update returned. LoadSceneCompleted then hides the spinner
		// started in AuthenticatePhoneNumbers.
		GoToHomeScene();
	}
	//End Register ---------------------------------------------------------------------------------------------------

	//Begin Validate Info ---------------------------------------------------------------------------------------------------
	private bool ValidateInputText(string text)
	{
		// Rejects null, empty and whitespace-only text. Inner spaces are allowed.
		if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
		{
			return false;
		}
		return true;
	}

	private bool ValidateInputPhoneNumbers(string numbers)
	{
		// Length is the only rule: "12345678" passes and "1234567" fails, and any characters
		// count.
		if (numbers.Length < 8)
		{
			return false;
		}
		return true;
	}

	private bool ValidateInputOTP(string otp)
	{
		// Length is the only rule: "1234" passes and "123" fails.
		if (otp.Length < 4)
		{
			return false;
		}
		return true;
	}

	private bool ValidateInputCode(string code)
	{
		// The pattern only needs one ASCII letter or digit somewhere in the trimmed text, so "-a-"
		// passes and "---" fails.
		var regexItem = new Regex("[a-zA-Z0-9]");
		if ((string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code)) || !regexItem.IsMatch(code.Trim()))
		{
			return false;
		}
		return true;
	}

	private void PopupNetworkingWarning()
	{
		// The title and button are given as localization keys and translated at call time. The OK
		// answer does nothing, so the user stays on the current panel.
		const string notiTitle = "common/notification";
		string message = LeanLocalization.GetTranslationText("message/unknownNetworkError");
		const string close = "common/close";

		dialogAnswer ansYes = () =>
		{
			//None
		};

		PopupManager.PopUpDialog(LeanLocalization.GetTranslationText(notiTitle), message,
			LeanLocalization.GetTranslationText(close), "", "", DialogType.OkDialog, null, ansYes, null, "");
	}
	//End Validate Info ---------------------------------------------------------------------------------------------------

	//Begin Login By User Name And Password ---------------------------------------------------------------------------------------------------
	public void ShowLoginType_1()
	{
		// Clears both fields and hides any old error before the panel appears, so a reopened panel
		// starts blank.
		var content = form.login.type_1;
		content.username.text = "";
		content.password.text = "";
		content.errror.gameObject.SetActive(false);
		content.gameObject.SetActive(true);
	}

	public void BackFromType_1()
	{
		form.login.type_1.gameObject.SetActive(false);
	}

	private string GetUserName()
	{
		string name = form.login.type_1.username.text;
		// Removes every whitespace character, not just the ends: " jo hn " becomes "john".
		return new string(name.Where(c => !char.IsWhiteSpace(c)).ToArray());
	}

	private string GetPassword()
	{
		string pass = form.login.type_1.password.text;
		// Only the ends are trimmed, so spaces inside the password are kept and sent.
		return pass.Trim();
	}

	public void LoginByUserNameAndPassword()
	{
		string user_name = GetUserName();
		string password = GetPassword();

		if (!CheckInternetConnection.CheckConnectionNow())
		{
			PopupNetworkingWarning();
			return;
		}

		// Empty or blank input shows the localized error without any request being made.
		if (ValidateInputText(user_name) && ValidateInputText(password))
		{
			WaitingCycle.WaitingForResponse();
			
			StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(user_name, password, GetDeviceID(),
				APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, APIRequest.instance.screenSize,
				APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, LoginType_1Success));
		}
		else
		{
			form.login.type_1.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
			form.login.type_1.errror.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 0 shows the server error, 1 goes home, and 2 keeps the returned name and asks for a phone
	/// number that LoginFrom_SollabexTHService sends later.
	/// </summary>
	private void LoginType_1Success(int result, string res2, string name)
	{
		// Any result value other than 0, 1 or 2 only hides the spinner.
		var type_1 = form.login.type_1;
		switch (result)
		{
			case 0:
				type_1.errror.text = res2;
				type_1.errror.gameObject.SetActive(true);
				break;
			case 1:
				UsingFirebaseAnalytic.instance.LoginSuccess("login_by_username_and_password_success");
				UsingFirebaseAnalytic.instance.LoginAccountSuccess();
				GoToHomeScene();
				break;
			case 2:
				// This name is what LoginFrom_SollabexTHService later sends, so that panel depends
				// on case 2 having run first.
				glob_username = name;
				// Clears the phone field before the extra phone panel opens.
				type_1.inputPhone.text = "";
				type_1.panelVoucher_PhoneNumbers.SetActive(true);
				break;
		}
		WaitingCycle.HideCycle();
	}

	public void BackToOnBoarding()
	{
		// Returns from the login panel to onboarding without resetting any login sub-panel.
		form.login.gameObject.SetActive(false);
		form.onBoarding.gameObject.SetActive(true);
	}

	//Phan man hinh nhap dien thoai cua doi tac

	public void LoginFrom_SollabexTHService()
	{
		// Sends glob_username, the stored token and the text typed in inputPhone. If case 2 of
		// LoginType_1Success has not run in this scene, the username is empty.
		var content = form.login.type_1;

		string username = glob_username;
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
		string idCode = content.inputPhone.text;

		if (!CheckInternetConnection.CheckConnectionNow())
		{
			PopupNetworkingWarning();
			return;
		}

		WaitingCycle.WaitingForResponse();
		StartCoroutine(APIRequest.instance.SollabexTH_LoginService(username, idCode, token, 4, ResponseFromSollabexTHService));
	}

	private void ResponseFromSollabexTHService(int result, string res2)
	{
		// Here 0 means success, unlike LoginType_1Success, where 1 does. For 1 and 2, closing the
		// dialog hides both the phone panel and the login type_1 panel. An empty message in case 1
		// shows nothing.
		var type_1 = form.login.type_1;
		switch (result)
		{
			case 0:
				GoToHomeScene();
				break;
			case 1:
				if (!string.IsNullOrEmpty(res2))
				{
					dialogAnswer ansYes = () =>
					{
						type_1.panelVoucher_PhoneNumbers.SetActive(false);
						type_1.gameObject.SetActive(false);
					};

					PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("errorNotify"), res2,
						LeanLocalization.GetTranslationText("common/close"), "", "", DialogType.OkDialog, null, ansYes, null, "");
				}
				break;
			case 2:
				dialogAnswer ansOk = () =>
				{
					type_1.panelVoucher_PhoneNumbers.SetActive(false);
					type_1.gameObject.SetActive(false);
				};

				PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/isVIPAccount"),
					LeanLocalization.GetTranslationText("common/close"), "", "", DialogType.OkDialog, null, ansOk, null, "");
				break;
		}
		WaitingCycle.HideCycle();
	}
	//End Login By User Name And Password ---------------------------------------------------------------------------------------------------

	//Begin Login By Phone Numbers ---------------------------------------------------------------------------------------------------

	public void ShowLoginType_2(int index)
	{
		// Index 0 is logged as the forgot-password event and any other index as phone-login step1.
		// Both open the same cleared panel.
		if(index == 0)
		{
			UsingFirebaseAnalytic.instance.ForgetPassword();
		}
		else
		{
			UsingFirebaseAnalytic.instance.LoginPhone("step1");
		}
		PhoneNumbersController content = form.login.type_2;
		content.inputPhone.text = "";
		content.errrorPhone.gameObject.SetActive(false);
		content.gameObject.SetActive(true);
	}

	public void BackFromType_2()
	{
		form.login.type_2.gameObject.SetActive(false);
	}

	public void BackFromStep2()
	{
		// Closes the OTP sub-panel but keeps the entered number, so the user can edit it and ask
		// again.
		PhoneNumbersController content = form.login.type_2;
		content.errrorPhone.gameObject.SetActive(false);
		content.panel_2.SetActive(false);
	}

	public void GetNumbers()
	{
		PhoneNumbersController controller = form.login.type_2;
		string numbers = controller.inputPhone.text;
		// The number is saved to phoneNumbers before the request so that AuthToLogin and ReSendOTP
		// (inputType 1) use it. The success branch also shows it on the OTP panel.
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (ValidateInputPhoneNumbers(numbers))
			{
				WaitingCycle.WaitingForResponse();
				phoneNumbers = numbers;
				StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (res, res2) =>
				{
					if (!res)
					{
						controller.errrorPhone.text = res2;
						controller.errrorPhone.gameObject.SetActive(true);
					}
					else
					{
						controller.otp.text = "";
						controller.errorOTP.gameObject.SetActive(false);

						controller.panel_2.gameObject.SetActive(true);
						controller.SetTextToPhoneNumbers(numbers);
						UsingFirebaseAnalytic.instance.LoginPhone("step2");
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				controller.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
				controller.errrorPhone.gameObject.SetActive(true);
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	public void AuthToLogin()
	{
		PhoneNumbersController controller = form.login.type_2;
		string otp = controller.otp.text;
		// The OTP is checked against phoneNumbers as set by GetNumbers. The code does not compare
		// it with what is on screen.
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (ValidateInputOTP(otp))
			{
				WaitingCycle.WaitingForResponse();

				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
				{
					if (res)
					{
						// LoginType_2Success hides the spinner once the sign-in answers.
						LoginByPhone();
						return;
					}
					else
					{
						controller.errorOTP.text = res2;
						controller.errorOTP.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				controller.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				controller.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	private void LoginByPhone()
	{
		// Signs in with the number that was just verified, sending the same device fields as the
		// other login calls.
		StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, GetDeviceID(),
				APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, APIRequest.instance.screenSize,
				APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, LoginType_2Success));
	}

	private void LoginType_2Success(bool result, string res2)
	{
		if (result)
		{
			UsingFirebaseAnalytic.instance.LoginPhone("step3");
			UsingFirebaseAnalytic.instance.LoginSuccess("login_by_phone_numbers_success");
			GoToHomeScene();
		}
		else
		{
			if (!string.IsNullOrEmpty(res2))
			{
				// The generic incorrect-OTP text replaces the server message, and it appears only
				// when the server sent a non-empty message.
				form.login.type_2.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				form.login.type_2.errorOTP.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}
	//End Login By Phone Numbers ---------------------------------------------------------------------------------------------------

	//Begin Login By Active Code -------------------------------------------------------------------------------------------------
	public void ShowLoginType_3(bool isShow)
	{
		// BackFromType_3 reads this flag. OnClickPackage_ActiveCode passes true, so closing
		// returns to the package panel.
		isShowMKH = isShow;
		ActiveCodeController content = form.login.type_3;
		content.activeCode.text = "";
		content.gameObject.SetActive(true);
	}

	public void BackFromType_3()
	{
		form.login.type_3.gameObject.SetActive(false);
		// When opened from the package panel, closing also hides the whole login form and shows
		// the package panel again.
		if (isShowMKH)
		{
			form.package.gameObject.SetActive(true);
			form.login.gameObject.SetActive(false);
		}
	}

	private string GetActiveCode()
	{
		return form.login.type_3.activeCode.text;
	}

	public void LoginByActiveCode()
	{
		ActiveCodeController controller = form.login.type_3;

		string active_code = GetActiveCode();
		// -1 is sent when no user id is stored, for example before any account exists on this
		// device.
		int user_id = GetIntPlayerPref(DataInfo.KEY_USER_ID);

		if (!CheckInternetConnection.CheckConnectionNow())
		{
			PopupNetworkingWarning();
			return;
		}

		if (ValidateInputCode(active_code))
		{
			// Disabling confirm stops a second submit while the request runs. LoginType_3Success
			// turns it back on for every result.
			controller.confirm.enabled = false;
			WaitingCycle.WaitingForResponse();
			StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(active_code, GetDeviceID(), user_id,
					APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice,
					APIRequest.instance.screenSize, APIRequest.instance.openGL_ES_Versions,
					APIRequest.instance.osSystem, LoginType_3Success));
		}
		else
		{
			// Input without any letter or digit shows the failure panel locally and sends no
			// request.
			controller.activeFail.ShowPanelFailed(LeanLocalization.GetTranslationText("activeCode/activatedFail_message"));
		}
	}
	/// <summary>
	/// Display Panel tu form Login
	/// </summary>
	private void LoginType_3Success(int result, string res2, string phone)
	{
		// 0 shows the failure panel. 1 shows the success panel and logs the VIP type ("VIP2" when
		// userInfo.info.is_voucher is "1", otherwise "VIP1"). 2 opens the old-code panel and saves
		// the returned phone for ConfirmUsedActiveCode.
		ActiveCodeController controller = form.login.type_3;
		switch (result)
		{
			case 0:
				controller.activeFail.ShowPanelFailed(res2);
				break;

			case 1:
				controller.successPanel.ShowPanelSuccess(res2);
				UsingFirebaseAnalytic.instance.LoginSuccess("login_by_active_code_success");
				string typeVIP = APIRequest.instance.userInfo.info.is_voucher.Equals("1") ? "VIP2" : "VIP1";
				UsingFirebaseAnalytic.instance.ActivedCode("Login_Scene", typeVIP);
				break;

			case 2:
				controller.oldCodePanel.SetupPhoneTextInContent(false, phone);
				controller.oldCodePanel.gameObject.SetActive(true);
				phoneNumbers = phone;
				break;
		}
		controller.confirm.enabled = true;
		WaitingCycle.HideCycle();
	}

	public void GoToConfirmUserPanel()
	{
		var userInfo = APIRequest.instance.userInfo.info;
		var controller = form.login.confirm;
		// Does nothing while active_state is empty. Otherwise both active_state and is_voucher
		// must be integer strings, because int.Parse throws on anything else.
		if (!string.IsNullOrEmpty(userInfo.active_state))
		{
			int active_state = int.Parse(userInfo.active_state);
			int is_voucher = int.Parse(userInfo.is_voucher);
			controller.panel_1st.SetInputStyleByActiveState(active_state, is_voucher, userInfo.attach_phone);
			controller.gameObject.SetActive(true);
			form.login.type_3.gameObject.SetActive(false);
		}
	}

	//Panel 1: Accept Now, On Change Input Info.
	public void AcceptNow()
	{
		var userInfo = APIRequest.instance.userInfo.info;
		// Uses the attached phone as is, without the length check. The stored user id and token go
		// with the code and voucher id from userInfo.
		phoneNumbers = userInfo.attach_phone;

		int user_id = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);

		if (CheckInternetConnection.CheckConnectionNow())
		{
			WaitingCycle.WaitingForResponse();
			StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, user_id, token, userInfo.active_code, userInfo.voucher_id, AcceptNowSuccess));
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	private void AcceptNowSuccess(bool res, string mess)
	{
		// Success records activation and goes home. A failure shows the message on the first
		// confirm panel only when it is non-empty.
		if (res)
		{
			UsingFirebaseAnalytic.instance.FB_Actived();
			GoToHomeScene();
		}
		else
		{
			if (!string.IsNullOrEmpty(mess))
			{
				var panel1st = form.login.confirm.panel_1st;
				panel1st.errorText.text = mess;
				panel1st.errorText.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void VerifyPhoneNow()
	{
		// The attached phone is copied to phoneNumbers first, so Auth_ActiveCode and ReSendOTP
		// (inputType 2) verify the same number. A number under 8 characters ends the call with no
		// request and no message.
		phoneNumbers = APIRequest.instance.userInfo.info.attach_phone;

		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (ValidateInputPhoneNumbers(phoneNumbers))
			{
				WaitingCycle.WaitingForResponse();
				StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
				{
					if (!res)
					{
						var panel1st = form.login.confirm.panel_1st;
						panel1st.errorText.text = res2;
						panel1st.errorText.gameObject.SetActive(true);
					}
					else
                    {
                        ConfirmPanel3rd content3rd = form.login.confirm.panel_3rd;
                        content3rd.inputOTP.text = "";
                        content3rd.errorOTP.gameObject.SetActive(false);
                        content3rd.SetTextToPhoneNumbers(phoneNumbers);
                        content3rd.gameObject.SetActive(true);
                    }
					WaitingCycle.HideCycle();
				}));
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}
	//////////////////======Change Phone Number======////////////////
	public void ChangeAnotherPhoneNumbers()
	{
		var controller = form.login.confirm.panel_2nd;
		// Opens the change-number panel with a cleared field and hidden error.
		controller.intputNumbers.text = "";
		controller.errorPhone.gameObject.SetActive(false);
		controller.gameObject.SetActive(true);
	}


	//Step: 0 for Panel1st
	//Step: 1 for Panel2nd
	public void VerifyPhoneFromUserInput(int step)
	{
		string userInputNumbers = "";
		// Any step value other than 0 reads the second panel's field, and errors go to the
		// matching panel the same way.
		if (step == 0)
		{
			userInputNumbers = form.login.confirm.panel_1st.inputNumbers.text;
		}
		else
		{
			userInputNumbers = form.login.confirm.panel_2nd.intputNumbers.text;
		}

		var userInfo = APIRequest.instance.userInfo.info;

		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (ValidateInputPhoneNumbers(userInputNumbers))
			{
				WaitingCycle.WaitingForResponse();
				phoneNumbers = userInputNumbers;
				// Voucher accounts (voucher_id set and is_voucher "1") must pass ApiCheckPhone
				// before an OTP is sent. This uses the first access token, so
				// userInfo.access_token must not be empty. Other accounts go straight to
				// GetOTPWithPhone.
				if (!string.IsNullOrEmpty(userInfo.voucher_id)
					&& userInfo.is_voucher.Equals("1"))
				{
					StartCoroutine(APIRequest.instance.ApiCheckPhone(phoneNumbers, userInfo.id.ToString(),
						APIRequest.instance.userInfo.access_token[0].token, userInfo.voucher_id, (res, res2) =>
						{
							if (res)
							{
								GetOTPWithPhone(step);
							}
							else
							{
								if (step == 0)
								{
									var panel1st = form.login.confirm.panel_1st;
									panel1st.errorText.text = res2;
									panel1st.errorText.gameObject.SetActive(true);
								}
								else
								{
									var panel2nd = form.login.confirm.panel_2nd;
									panel2nd.errorPhone.text = res2;
									panel2nd.errorPhone.gameObject.SetActive(true);
								}

								// Only the failure branch hides the spinner here. On success,
								// GetOTPWithPhone's callback hides it.
								WaitingCycle.HideCycle();
							}
						}));
				}
				else
				{
					GetOTPWithPhone(step);
				}
			}
			else
			{
				if (step == 0)
				{
					var panel1st = form.login.confirm.panel_1st;
					panel1st.errorText.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
					panel1st.errorText.gameObject.SetActive(true);
				}
				else
				{
					var panel2nd = form.login.confirm.panel_2nd;
					panel2nd.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
					panel2nd.errorPhone.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	private void GetOTPWithPhone(int step)
	{
		// Shared by both paths of VerifyPhoneFromUserInput. It sends to phoneNumbers, reports
		// failures on the panel chosen by step, and hides the spinner the caller showed.
		StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
		{
			if (!res)
			{
				if (step == 0)
				{
					var panel1st = form.login.confirm.panel_1st;
					panel1st.errorText.text = res2;
					panel1st.errorText.gameObject.SetActive(true);
				}
				else
				{
					var panel2nd = form.login.confirm.panel_2nd;
					panel2nd.errorPhone.text = res2;
					panel2nd.errorPhone.gameObject.SetActive(true);
				}
			}
			else
			{
				var panel3rd = form.login.confirm.panel_3rd;
				panel3rd.inputOTP.text = "";
				panel3rd.errorOTP.gameObject.SetActive(false);
				panel3rd.SetTextToPhoneNumbers(phoneNumbers);
				panel3rd.gameObject.SetActive(true);
			}
			WaitingCycle.HideCycle();
		}));
	}

	public void ReSendOTP(int inputType)
	{
		if (CheckInternetConnection.CheckConnectionNow())
		{
			WaitingCycle.WaitingForResponse();
			// Always resends to phoneNumbers. inputType picks where an error shows: 0 profile
			// phone form, 1 phone login, 2 third confirm panel, 3 used-code OTP panel. Other
			// values and any success leave the UI as it was.
			StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
			{
				if (!res)
				{
					switch (inputType)
					{
						case 0:
							PhoneForm phone = form.profile.phone;
							phone.errorOTP.text = res2;
							phone.errorOTP.gameObject.SetActive(true);
							break;
						case 1:
							PhoneNumbersController controller = form.login.type_2;
							controller.errorOTP.text = res2;
							controller.errorOTP.gameObject.SetActive(true);
							break;
						case 2:
							ConfirmPanel3rd confirm = form.login.confirm.panel_3rd;
							confirm.errorOTP.text = res2;
							confirm.errorOTP.gameObject.SetActive(true);
							break;
						case 3:
							PanelUsedCode_GetOTP panelOTP = form.login.type_3.otpPanel;
							panelOTP.errorOTP.text = res2;
							panelOTP.errorOTP.gameObject.SetActive(true);
							break;
					}
				}
				WaitingCycle.HideCycle();
			}));
		}
		else
		{
			PopupNetworkingWarning();
		}
	}
	//End Phone Numbers ---------------------------------------------------------------------------------------------

	public void Auth_ActiveCode()
	{
		ConfirmPanel3rd panel3rd = form.login.confirm.panel_3rd;
		string otp = panel3rd.inputOTP.text;

		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (ValidateInputOTP(otp))
			{
				WaitingCycle.WaitingForResponse();

				// A correct OTP leads to ActiveCodeUpdateInfo, which saves phoneNumbers with the
				// code and voucher from userInfo.
				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
				{
					if (res)
					{
						ActiveCodeUpdateInfo();
					}
					else
					{
						panel3rd.errorOTP.text = res2;
						panel3rd.errorOTP.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				panel3rd.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				panel3rd.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	private void ActiveCodeUpdateInfo()
	{
		var userInfo = APIRequest.instance.userInfo.info;
		int user_id = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
		// Same request as AcceptNow, but its errors go to the OTP panel through
		// AcceptPhoneSuccess.
		StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, user_id, token, userInfo.active_code, userInfo.voucher_id, AcceptPhoneSuccess));
	}

	private void AcceptPhoneSuccess(bool res, string mess)
	{
		if (res)
		{
			UsingFirebaseAnalytic.instance.FB_Actived();
			GoToHomeScene();
		}
		else
		{
			if (!string.IsNullOrEmpty(mess))
			{
				var panel3rd = form.login.confirm.panel_3rd;
				panel3rd.errorOTP.text = mess;
				panel3rd.errorOTP.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void CancelUpdateUserInfo()
	{
		// Opens the overlay asking whether to leave confirmation. Exit records activation and goes
		// home, while stay just hides the overlay.
		form.login.confirm.cancelConfirmPhone.gameObject.SetActive(true);
	}

	public void OnClickExitConfirmPhone()
	{
		UsingFirebaseAnalytic.instance.FB_Actived();
		NextToSceneHome();
	}

	public void OnClickStayConfirmPhone()
	{
		form.login.confirm.cancelConfirmPhone.gameObject.SetActive(false);
	}

	//Common Functions
	private void NextToSceneHome()
	{
		// Shows the spinner before the load so that LoadSceneCompleted has one to hide.
		WaitingCycle.WaitingForResponse();
		GoToHomeScene();
	}

	//Back From Step
	public void Back_Active_Step1()
	{
		form.login.confirm.panel_2nd.gameObject.SetActive(false);
	}

	public void Back_Active_Step2()
	{
		form.login.confirm.panel_3rd.gameObject.SetActive(false);
	}

	//Nhing xac nhan su dung MKH.
	public void ConfirmUsedActiveCode()
	{
		var controller = form.login.type_3;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			// phoneNumbers here comes from case 2 of LoginType_3Success. If it is under 8
			// characters, the old-code panel simply closes. A failed OTP send only hides the
			// spinner and leaves the panel open with no message.
			if (ValidateInputPhoneNumbers(phoneNumbers))
			{
				WaitingCycle.WaitingForResponse();
				StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
				{
					if (res)
					{
						PanelUsedCode_GetOTP panelOTP = controller.otpPanel;
						panelOTP.inputOTP.text = "";
						panelOTP.errorOTP.gameObject.SetActive(false);
						// The OTP panel shows the number masked through its own helper.
						panelOTP.ReplaceNumberToSpecialCharacter(phoneNumbers);
						panelOTP.gameObject.SetActive(true);
						controller.oldCodePanel.gameObject.SetActive(false);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				controller.oldCodePanel.gameObject.SetActive(false);
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	public void Auth_UsedActiveCode()
	{
		PanelUsedCode_GetOTP panelOTP = form.login.type_3.otpPanel;
		string otp = panelOTP.inputOTP.text;

		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (ValidateInputOTP(otp))
			{
				WaitingCycle.WaitingForResponse();
				// OTP check for the used-code path. A match signs in by phone instead of
				// activating the code again.
				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
				{
					if (res)
					{
						// PhoneLogin_UsedCode_Success hides the spinner once the sign-in answers.
						LoginPhone_UsedActiveCode();
						return;
					}
					else
					{
						panelOTP.errorOTP.text = res2;
						panelOTP.errorOTP.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				panelOTP.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				panelOTP.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			PopupNetworkingWarning();
		}
	}

	private void LoginPhone_UsedActiveCode()
	{
		// Same phone login as LoginByPhone, but its result goes to the used-code panel's handler.
		StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, GetDeviceID(),
				APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, APIRequest.instance.screenSize,
				APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, PhoneLogin_UsedCode_Success));
	}

	private void PhoneLogin_UsedCode_Success(bool result, string res2)
	{
		if (result)
		{
			GoToHomeScene();
		}
		else
		{
			if (!string.IsNullOrEmpty(res2))
			{
				// As in LoginType_2Success, a non-empty server message is replaced by the generic
				// incorrect-OTP text.
				form.login.type_3.otpPanel.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				form.login.type_3.otpPanel.errorOTP.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void Back_FromUsedActiveCode()
	{
		form.login.type_3.otpPanel.gameObject.SetActive(false);
	}
	//End Phase 1 ---------------------------------------------------------------------------------------------------

	private void GoToHomeScene()
	{
		// Many callbacks end here, and each call starts its own async load of "Home". The
		// completed handler is the final place the spinner is hidden for those paths.
		var async = SceneManager.LoadSceneAsync("Home");
		async.completed += LoadSceneCompleted;
	}

	private void LoadSceneCompleted(AsyncOperation asyncOperation)
	{
		WaitingCycle.HideCycle();
	}

	public void OnClickNotNow()
	{
		var phone = form.profile.phone;
		// Logs the skip as step3 while the number-entry step is showing, otherwise as step4, then
		// swaps the profile form for the recommend form.
		if (phone.step1.activeInHierarchy)
		{
			UsingFirebaseAnalytic.instance.SkipRegistration("step3");
		}
		else
		{
			UsingFirebaseAnalytic.instance.SkipRegistration("step4");
		}
		form.recommend.gameObject.SetActive(true);
		// The level chosen in the profile form (GetLevel); 0 when none was chosen.
		form.recommend.bottom.SetColorForLevel(levelProfile);
		form.recommend.bottom.SetLineForLevel(levelProfile);
		form.profile.gameObject.SetActive(false);
	}

	public void BackToPanel()
	{
		SoundManager.instance.StopfxSource();

		ProfileForm content = form.profile;
		// A first press closes an open OTP step2 and stops there. A later press closes the whole
		// profile form.
		if (content.phone.step2.activeSelf)
		{
			content.phone.step2.SetActive(false);
			return;
		}
		form.profile.gameObject.SetActive(false);
	}
    //Begin Package Package Controller
    public void ShowPanelPackage()
    {
        // Swaps onboarding for the package panel.
        form.package.gameObject.SetActive(true);
        form.onBoarding.gameObject.SetActive(false);
    }

	public void OnClickPackage_ActiveCode()
	{
		// Opens the login form and the active-code panel with isShowMKH true, leaving the package
		// panel active underneath.
		form.login.gameObject.SetActive(true);
		ShowLoginType_3(true);

		form.package.gameObject.SetActive(true);
	}

    public void BackFromPanelPackage()
    {
		// Swaps the package panel back for onboarding.
		form.onBoarding.gameObject.SetActive(true);
		form.package.gameObject.SetActive(false);
    }
    //End Package Package Controller
    public void ShowRegister()
	{
		// Offline users get the popup, and no account is created.
		if (!CheckInternetConnection.CheckConnectionNow())
		{
			PopupNetworkingWarning();
			return;
		}

		CreateNewUser();
	}

	public void ShowLogin()
	{
		// With English selected this returns at once, so the login form never opens.
		if (LeanLocalization.CurrentLanguage.Equals("English"))
		{
			return;
		}

		form.login.gameObject.SetActive(true);
		form.onBoarding.gameObject.SetActive(false);

		UsingFirebaseAnalytic.instance.LoginScreenView();
	}

	public void MakePhoneCall()
	{
		// Hands a tel: URI to the operating system to start a call.
		Application.OpenURL("tel:+84000000000");
	}
}
