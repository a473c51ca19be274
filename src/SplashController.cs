/*
 * Runs the splash scene. It sets a portrait window size, picks the start language, optionally
 * switches every API endpoint to test addresses, logs speech recognizer availability on Android,
 * and then fetches the remote config. A successful config leads to token validation of a saved
 * user: a valid token instantiates the banner and loads Home once isDoneBanner is true, and
 * otherwise FirstScene loads. A failed connection check or config request shows a retry dialog
 * that restarts the fetch. Scene loads wait for SplashSceneVariables.isSetLanguage, and the
 * waiting indicator shown before the config request is hidden when a load completes or the config
 * fails.
 */
using System.Collections;
using Lean.Localization;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public GameObject PanelBanner;
    public Transform CanvasTranform;

    public GameObject panelLanguage;
    /// <summary>
    /// ShowBannerThenGoHome waits until this static flag is true before loading Home.
    /// </summary>
    public static bool isDoneBanner;

    /// <summary>
    /// When true, SetURL overwrites the LocalPathUtils endpoints with test addresses. When false,
    /// their existing values are kept.
    /// </summary>
    public bool isTestAPI;
    /// <summary>
    /// Counts failed config responses.
    /// </summary>
    private int counterCallAPI = 0;

    private void Awake()
    {
        // Width is screen height × 9 / 16 in integer math, windowed. For example, a 1920 height
        // gives a 1080 × 1920 window.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
    }

    private void Start()
    {
        // SetURL must run before GetDataConfig sends its request.
        CheckStartLanguage();
        SetURL();
        IsRecognizerAvailable();
        SplashSceneVariables.loadedTimes = true;

        // This call is not awaited. Start returns while the method waits out its 500 ms delay.
        GetDataConfig();
    }

    private void CheckStartLanguage()
    {
        Debug.Log(LeanLocalization.CurrentLanguage);
        // Any other current language falls back to English.
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            LeanLocalization.CurrentLanguage = "Vietnamese";
        }
        else
        {
            LeanLocalization.CurrentLanguage = "English";
        }
    }

    private void SetURL()
    {
        if (isTestAPI) //nếu true là call server test, false - call server online
        {
            LocalPathUtils.mainURL = "https://api.example/api/";
            LocalPathUtils.domain = "https://static.example";
            // Each endpoint is mainURL plus a path; for example, API_LIST_LEVEL ends in "product".
            LocalPathUtils.API_JSON_GAME = LocalPathUtils.mainURL + "exerciseinfo";
            LocalPathUtils.API_LIST_LEVEL = LocalPathUtils.mainURL + "product";
            LocalPathUtils.API_LIST_UNIT = LocalPathUtils.mainURL + "level";
            LocalPathUtils.API_LIST_PART = LocalPathUtils.mainURL + "lesson";
            LocalPathUtils.API_LIST_GAME = LocalPathUtils.mainURL + "part";
            LocalPathUtils.API_CREATE_NEW_USER = LocalPathUtils.mainURL + "createNewUser";
            LocalPathUtils.API_UPDATE_USER_PHONE = LocalPathUtils.mainURL + "updateUserPhone";
            LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD = LocalPathUtils.mainURL + "login";
            LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS = LocalPathUtils.mainURL + "loginByPhone";
            LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE = LocalPathUtils.mainURL + "activeCode";
            LocalPathUtils.API_LIST_PACKAGE = LocalPathUtils.mainURL + "package";
            LocalPathUtils.API_BUY_PACKAGE = LocalPathUtils.mainURL + "orderPackage";
            LocalPathUtils.API_PROFILE_USER = LocalPathUtils.mainURL + "profile/info";
            LocalPathUtils.API_UP_POINT = LocalPathUtils.mainURL + "uppoint";
            LocalPathUtils.API_UP_MP3_TEST = LocalPathUtils.mainURL + "upmp3test";
            LocalPathUtils.API_UP_MP3 = LocalPathUtils.mainURL + "upmp3";
            LocalPathUtils.API_CHECK_PHONE = LocalPathUtils.mainURL + "checkPhone";
            LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO = LocalPathUtils.mainURL + "activeCodeUpdateInfo";
            LocalPathUtils.API_VALIDATE_TOKEN = LocalPathUtils.mainURL + "validateToken";
 			LocalPathUtils.API_UPDATE_PROFILE_INFO = LocalPathUtils.mainURL + "updateProfileInfo";
            LocalPathUtils.API_UPDATE_USER_INFO = LocalPathUtils.mainURL + "updateUserInfo";
            LocalPathUtils.API_LESSON_REPORT = LocalPathUtils.mainURL + "lesson/report";
            LocalPathUtils.API_GET_CONFIG = LocalPathUtils.mainURL + "getConfig";
            LocalPathUtils.API_ADD_NOTIFY_TOKEN = LocalPathUtils.mainURL + "user/addfirebasetoken";
            LocalPathUtils.API_GET_ALL_NOTIFY = LocalPathUtils.mainURL + "notify/getall";
            LocalPathUtils.API_TOTAL_NOTIFY_UNREAD = LocalPathUtils.mainURL + "notify/totalunread";
            LocalPathUtils.API_MARK_READ_NOTIFY = LocalPathUtils.mainURL + "notify/markRead";
            LocalPathUtils.API_SAVE_LOG_REPORT = LocalPathUtils.mainURL + "saveLogReport";
            LocalPathUtils.API_GET_IMAGE_SHARE = LocalPathUtils.mainURL + "lastweekProfile";
            LocalPathUtils.API_GET_OTP = LocalPathUtils.mainURL + "getOtp";
            LocalPathUtils.API_CHECK_OTP = LocalPathUtils.mainURL + "checkOtp";
            // This endpoint uses a separate host instead of mainURL.
            LocalPathUtils.API_SOLLABEX_TH = "https://accounts.example/service/offlineChannel/createAccount";
            LocalPathUtils.API_DYNAMICLINK_UP_POINT = LocalPathUtils.mainURL + "dynamicUpPoint";
            LocalPathUtils.API_GET_LIST_DEVICE = LocalPathUtils.mainURL + "getListDevice";
            LocalPathUtils.API_DELETE_DEVICE = LocalPathUtils.mainURL + "deleteUserDevice";
        }
        
        Debug.Log("MAIN URL API:" + LocalPathUtils.mainURL);
    }

    private async UniTaskVoid GetDataConfig()
    {
        // Half-second pause before the connectivity check.
        await UniTask.Delay(500);

        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();
            // Sends the device id, the saved gender and subscription values (each "0" if unset),
            // and the platform name. The result is only a success flag.
            var result = await APIRequest.instance.TaskGetConfig(SystemInfo.deviceUniqueIdentifier,
                PlayerPrefs.GetString("Gender", "0"),
                PlayerPrefs.GetString("Sub_UnSub", "0"),
                Application.platform.ToString());
            CallbackGetConfig(result);
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    private void CallbackGetConfig(bool success)
    {
        if (success)
        {
            // On success the language is set to Vietnamese, whatever CheckStartLanguage chose.
            LeanLocalization.CurrentLanguage = "Vietnamese";
            SplashSceneVariables.isSetLanguage = true;
            CheckExistUser();
        }
        else
        {
            counterCallAPI++;
            // The flag is set on both branches, so a later GoToScene call is not held at its wait.
            SplashSceneVariables.isSetLanguage = true;
            // Hides the indicator shown before the request. On success it stays visible until a
            // scene finishes loading.
            WaitingCycle.HideCycle();
            PopupNetworkingWarning();
        }
    }

    private async UniTaskVoid CheckExistUser()
    {
        // -1 and "" mark a missing saved user. Validation is tried only with a non-negative id and
        // a non-empty token.
        int userID = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string tokenData = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        if (userID >= 0 && !string.IsNullOrEmpty(tokenData))
        {
            bool taskResult = await APIRequest.instance.TaskValidateToken(userID, tokenData);
            AfterRequest(taskResult);
        }
        else
        {
            Debug.Log("Switch scene failed!");
            // Without saved credentials the user goes straight to FirstScene.
            StartCoroutine(GoToScene("FirstScene"));
        }
    }

    private void AfterRequest(bool res)
    {
        if (res)
        {
            Debug.Log("Validate user success!");
            StartCoroutine(ShowBannerThenGoHome());
        }
        else
        {
            Debug.Log("Validate user failed!");
            StartCoroutine(GoToScene("FirstScene"));
        }
    }

    private IEnumerator GoToScene(string sceneName)
    {
        // Holds the load until config handling has set the language flag.
        yield return new WaitUntil(() => SplashSceneVariables.isSetLanguage);
        // LoadSceneCompleted hides the waiting indicator once the new scene has loaded.
        SceneManager.LoadSceneAsync(sceneName).completed += LoadSceneCompleted;
    }

    IEnumerator ShowBannerThenGoHome()
    {
        // The banner prefab is created as a child of the given canvas transform.
        Instantiate(PanelBanner, CanvasTranform);
        yield return new WaitUntil(() => isDoneBanner);
        StartCoroutine(GoToScene("Home"));
    }

    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        // Hides the indicator started in GetDataConfig.
        WaitingCycle.HideCycle();
    }

    void Test()
    {
        // Logs when Unity finishes unloading unused assets.
        Resources.UnloadUnusedAssets().completed += (a) => { Debug.Log("Unload unused assets done!"); };
    }

    void UnLoadResourcesDone(AsyncOperation asyncOperation)
    {
        Debug.Log("Unload unused assets done!");
    }

    void IsRecognizerAvailable()
    {
        // Uses an Android-only Java class, so the Java bridge is reached only on Android.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        using (AndroidJavaObject activity = new AndroidJavaObject("com.sollabex.toastplugin.UnityToast"))
        {
            // The result is only logged.
            bool recognizerAvailable = activity.Call<bool>("checkRecognizerAvailable");
            Debug.Log("Available value is: " + recognizerAvailable);
        }
    }

    private void PopupNetworkingWarning()
    {
        // An OK-type dialog whose button callback calls GetDataConfig again. Each retry repeats
        // the delay, the connectivity check and the config request.
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification", null, true),
            LeanLocalization.GetTranslationText("message/retryConnection", null, true),
            LeanLocalization.GetTranslationText("common/retry", null, true), "", "",
            PopupManager.DialogType.OkDialog,
            null, () => { GetDataConfig(); });
    }

    string GetDeviceID()
    {
        string device = "";

        // Unity returns unsupportedIdentifier for properties the platform cannot provide; in that
        // case an empty string is returned.
        if (SystemInfo.unsupportedIdentifier != SystemInfo.deviceUniqueIdentifier)
        {
            device = SystemInfo.deviceUniqueIdentifier;

            Debug.Log("deviceUniqueIdentifier: " + device);
        }
        else
        {
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }

        return device;
    }

    string GetOperatingSystem()
    {
        string os = SystemInfo.operatingSystem;

        Debug.Log("operatingSystem: " + os);

        return os;
    }

    string GetDeviceModel()
    {
        string deviceModel = "";

        // Same unsupported-value check, applied to the device model.
        if (SystemInfo.unsupportedIdentifier != SystemInfo.deviceModel)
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

    string GetPlatform()
    {
        // Platforms other than Android and iPhone, such as the editor or desktop players, return
        // an empty string.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "ios";
        }

        return "";
    }
}
