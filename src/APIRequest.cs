/*
 * A single server client that posts forms and parses JSON replies. Each public endpoint method
 * builds its name/value pairs and returns the Send coroutine, which the caller has to start. Send
 * posts the form, parses the reply into a ResponseMessage subtype and passes it to a callback.
 * Those callbacks map resultCode onto the result the caller sees, and on success they replace a
 * cached field such as userInfo, dataConfig, dataListGame, dicData or profileUser.
 * TaskValidateToken and TaskGetConfig start the coroutine on this object themselves and expose its
 * outcome as a UniTask. Sign-ins and account updates all go through Keep, so the account state and
 * the saved ids and token change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The app's client for the game server, kept alive from the first scene. Every request is a form
/// POST to its LocalPathUtils endpoint and the reply is { resultCode, message, data, ... } with
/// resultCode 1 for success. A request that gets no answer or an HTTP error reports www.error.
/// Sign-ins keep the account in userInfo and its ids and token in PlayerPrefs before their
/// callback runs.
/// </summary>
public class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy of this component destroys itself, so other code
    /// reaches the live client through this field.
    /// </summary>
    public static APIRequest instance;
    // Where the purchase flow was opened from.
    public static string source_banner;

    // Device info sent with sign-up and sign-ins.
    public string deviceName;
    public string deviceModel;
    public string ramdevice;
    public string screenSize;
    public string openGL_ES_Versions;
    public string osSystem;

    /// <summary>
    /// Replaced only by Keep, so it holds the last account that signed in successfully, or whatever
    /// it held before if no sign-in has succeeded.
    /// </summary>
    public UserInfo userInfo;
    // PhoneNumbersController reads its phone before the settings first fill it.
    public UserData userData = new UserData();
    /// <summary>
    /// These start non-null (dataConfig with an empty ConfigData), so readers see empty defaults
    /// rather than null until the first successful reply replaces them.
    /// </summary>
    public ProfileUserResponse profileUser = new ProfileUserResponse();
    public ConfigResponse dataConfig = new ConfigResponse { data = new ConfigData() };
    public DataPartDetail dataListGame = new DataPartDetail();
    // Exercise data by exercise id as text.
    public Dictionary<string, Data> dicData = new Dictionary<string, Data>();
    /// <summary>
    /// Its step scores are serialized by ApiUpPoint when that method is called.
    /// </summary>
    public UpPoint upPoint = new UpPoint();
    public List<NotifyData> notifyDatas = new List<NotifyData>();
    /// <summary>
    /// Unread count. Successful sign-ins, the notice list and mark-read replies overwrite it with
    /// the server's unread value.
    /// </summary>
    public int notifyCounter;
    public ShareImageData dataShareImage;
    /// <summary>
    /// Written before TaskValidateToken's task completes, so code awaiting that task already sees
    /// the matching flag.
    /// </summary>
    public bool isFailedValidateToken;

    // Roadmap entries: a product's levels, a level's units with their lessons, a lesson's parts.
    public class LevelItem
    {
        public int id;
        public int level;
        public string name;
        public int totalWord;
        public int totalSentence;
    }

    public class UnitItem
    {
        public int id;
        public string name;
        public string description;
        public List<LessonItem> lessons = new List<LessonItem>();
    }

    public class LessonItem
    {
        public int id;
        public string name;
        public string description;
        public string image;
        public string lesson_code;
        public int type;
        public string sticker;
    }

    public class PartItem
    {
        public int id;
        public string name;
        public string image;
        public string part_code;
    }

    /// <summary>
    /// Typed reply: the shared resultCode/message fields plus the payload, with the unread count
    /// that some endpoints include.
    /// </summary>
    class Reply<T> : ResponseMessage
    {
        public T data;
        public int unread;
    }

    // A sign-in reply; name comes with a partner account, phone with a used activation code.
    class Account : Reply<UserInfo>
    {
        public int profileId;
        public string name;
        public string phone;
    }

    private void Awake()
    {
        // A second client in a later scene is removed before it can replace instance or reread the
        // device fields.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        // Read once at start-up; ApiCreateNewUser and the sign-ins send their own device
        // arguments, which shadow these fields.
        deviceName = SystemInfo.deviceName;
        deviceModel = SystemInfo.deviceModel;
        // Unity reports system memory in megabytes, so this is e.g. "3072".
        ramdevice = SystemInfo.systemMemorySize.ToString();
        // E.g. a 1080 by 1920 screen gives "1080x1920".
        screenSize = Screen.width + "x" + Screen.height;
        openGL_ES_Versions = SystemInfo.graphicsDeviceVersion;
        osSystem = SystemInfo.operatingSystem;
    }

    /// <summary>
    /// Posts the name/value pairs as a form and hands the parsed reply to done, or null and the
    /// error text when the request failed or the reply was not JSON.
    /// </summary>
    IEnumerator Send<T>(string url, Action<T, string> done, params object[] fields) where T : ResponseMessage
    {
        WWWForm form = new WWWForm();
        // Fields come as alternating name, value. An odd trailing item has no value and is skipped
        // because of the i + 1 bound.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            // Invariant culture keeps numbers culture-neutral, e.g. a point of 7.5 is sent as
            // "7.5" and never "7,5"; a null value becomes an empty string.
            form.AddField((string)fields[i], Convert.ToString(fields[i + 1], CultureInfo.InvariantCulture));
        }
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            // Send is an iterator, so the form is built and the request sent only when the
            // caller's StartCoroutine begins running it; the arguments themselves were evaluated
            // when the endpoint method was called.
            yield return www.SendWebRequest();

            // Transport and HTTP failures never reach the parser; done still runs exactly once,
            // with a null reply.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                done(null, www.error);
                yield break;
            }
            // Only JsonException is caught. Body text that parses to null also yields a null
            // reply, with a null message.
            T res = null;
            string error = null;
            try
            {
                res = JsonConvert.DeserializeObject<T>(www.downloadHandler.text);
            }
            catch (JsonException e)
            {
                error = e.Message;
            }
            // On a parsed reply the message passed on is the server's own, whether resultCode says
            // success or not.
            done(res, res != null ? res.message : error);
        }
    }

    static bool Ok(ResponseMessage res)
    {
        // Success requires both a parsed reply and resultCode 1; network errors, bad JSON and any
        // other code all count as failure.
        return res != null && res.resultCode == 1;
    }

    static Action<ResponseMessage, string> Done(Action<bool, string> callback)
    {
        // Adapts a bool callback for endpoints whose reply carries no data, e.g. a reply with
        // resultCode 0 calls back (false, its message).
        return (res, message) => callback(Ok(res), message);
    }

    /// <summary>Keeps a successful sign-in or account update; returns whether it succeeded.</summary>
    bool Keep(Account res)
    {
        // On failure nothing is written, so the previous account, unread count and saved prefs
        // stay as they were.
        if (!Ok(res))
        {
            return false;
        }
        // This runs inside each sign-in callback before the caller's callback, so callers can read
        // userInfo and the saved ids immediately.
        userInfo = res.data;
        notifyCounter = res.unread;
        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, res.data.info.id);
        // A successful reply must carry data with info and at least one access_token entry. The
        // first entry's token is the one saved and later read by Token().
        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, res.data.access_token[0].token);
        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, res.profileId);
        return true;
    }

    static string Token()
    {
        // Empty string when no sign-in has stored a token yet.
        return PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
    }

    // ---- One-time codes ----

    public IEnumerator ApiGetOTP(string phone, Action<bool, string> callback)
    {
        // Only checks resultCode; the code itself is delivered outside the app.
        return Send<ResponseMessage>(LocalPathUtils.API_GET_OTP, Done(callback), "phone", phone);
    }

    public IEnumerator ApiCheckOTP(string phone, string otp, Action<bool, string> callback)
    {
        return Send<ResponseMessage>(LocalPathUtils.API_CHECK_OTP, Done(callback), "phone", phone, "otp", otp);
    }

    // ---- Sign-up and sign-in ----

    /// <summary>model and os repeat deviceModel and osSystem, so only the device fields are sent.</summary>
    public IEnumerator ApiCreateNewUser(string birthday, string deviceId, int type, string model, string os, string deviceName, string deviceModel,
        string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem, Action<bool> callback)
    {
        // Only the bool from Keep reaches the caller; the server message is dropped. type goes out
        // as text through Send's invariant conversion.
        return Send<Account>(LocalPathUtils.API_CREATE_NEW_USER, (res, message) => callback(Keep(res)),
            "birthday", birthday, "type", type,
            "deviceid", deviceId, "devicename", deviceName, "devicemodel", deviceModel, "ram", ramdevice, "screen", screenSize, "opengl", openGL_ES_Versions, "os", osSystem);
    }

    /// <summary>Result 0 failed (message), 1 signed in, 2 a partner account (name) that needs a phone.</summary>
    public IEnumerator ApiLoginByUserNameAndPassword(string user, string pass, string deviceId, string deviceName, string deviceModel,
        string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem, Action<int, string, string> callback)
    {
        // Checked in order: Keep success gives 1, a parsed reply with resultCode 2 gives 2, and
        // everything else gives 0, including a null reply from a network error. The name is null
        // whenever the reply is.
        return Send<Account>(LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD,
            (res, message) => callback(Keep(res) ? 1 : res != null && res.resultCode == 2 ? 2 : 0, message, res?.name),
            "username", user, "password", pass,
            "deviceid", deviceId, "devicename", deviceName, "devicemodel", deviceModel, "ram", ramdevice, "screen", screenSize, "opengl", openGL_ES_Versions, "os", osSystem);
    }

    /// <summary>The partner service answers 0 linked and signed in, 1 failed (message), 2 already VIP.</summary>
    public IEnumerator SollabexTH_LoginService(string username, string idCode, string token, int type, Action<int, string> callback)
    {
        // The codes differ from the other sign-ins: resultCode 1 maps to 0, resultCode 2 stays 2,
        // and e.g. resultCode 3 or a network error maps to 1.
        return Send<Account>(LocalPathUtils.API_SOLLABEX_TH,
            (res, message) => callback(Keep(res) ? 0 : res != null && res.resultCode == 2 ? 2 : 1, message),
            "username", username, "idcode", idCode, "token", token, "type", type);
    }

    /// <summary>Needs the phone's code checked first (ApiCheckOTP).</summary>
    public IEnumerator ApiLoginByPhoneNumbers(string phone, string deviceId, string deviceName, string deviceModel,
        string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem, Action<bool, string> callback)
    {
        // A successful reply is kept just like a username sign-in, replacing the stored token and
        // ids.
        return Send<Account>(LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS, (res, message) => callback(Keep(res), message),
            "phone", phone,
            "deviceid", deviceId, "devicename", deviceName, "devicemodel", deviceModel, "ram", ramdevice, "screen", screenSize, "opengl", openGL_ES_Versions, "os", osSystem);
    }

    /// <summary>Result 0 unknown code (message), 1 activated and signed in, 2 code already used (its phone).</summary>
    public IEnumerator ApiLoginByActiveCode(string code, string deviceId, int userId, string deviceName, string deviceModel,
        string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem, Action<int, string, string> callback)
    {
        // Same mapping as the username sign-in, but for a reply with resultCode 2 the third
        // argument carries the phone the code is already tied to.
        return Send<Account>(LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE,
            (res, message) => callback(Keep(res) ? 1 : res != null && res.resultCode == 2 ? 2 : 0, message, res?.phone),
            "code", code, "userid", userId,
            "deviceid", deviceId, "devicename", deviceName, "devicemodel", deviceModel, "ram", ramdevice, "screen", screenSize, "opengl", openGL_ES_Versions, "os", osSystem);
    }

    public UniTask<bool> TaskValidateToken(int userId, string token)
    {
        var result = new UniTaskCompletionSource<bool>();
        // Runs on this component, so it needs the live client object; the completion source turns
        // the single done call into an awaitable bool.
        StartCoroutine(Send<Account>(LocalPathUtils.API_VALIDATE_TOKEN, (res, message) =>
        {
            // A valid token goes through Keep, which also refreshes userInfo and the saved token
            // from the reply.
            isFailedValidateToken = !Keep(res);
            result.TrySetResult(!isFailedValidateToken);
        }, "userid", userId, "token", token));
        return result.Task;
    }

    public UniTask<bool> TaskGetConfig(string deviceId, string gender, string subUnsub, string platform)
    {
        var result = new UniTaskCompletionSource<bool>();
        StartCoroutine(Send<Reply<ConfigData>>(LocalPathUtils.API_GET_CONFIG, (res, message) =>
        {
            // On failure dataConfig keeps its previous value. On success it is rebuilt from
            // res.data, which may be null if the server sent none.
            if (Ok(res))
            {
                dataConfig = new ConfigResponse { data = res.data };
            }
            result.TrySetResult(Ok(res));
        }, "deviceid", deviceId, "gender", gender, "subunsub", subUnsub, "platform", platform));
        return result.Task;
    }

    // ---- Account details ----

    /// <summary>The int is 1 when the phone is already verified by an account (verified 0 only).</summary>
    public IEnumerator ApiUpdateUserPhone(int userId, string phone, string token, string platform, string appVersion, int verified, Action<bool, string, int> callback)
    {
        // Tells apart a successful update, a phone already verified by another account (resultCode
        // 2 gives 1) and any other failure (0). All three still report through Keep's bool.
        return Send<Account>(LocalPathUtils.API_UPDATE_USER_PHONE,
            (res, message) => callback(Keep(res), message, res != null && res.resultCode == 2 ? 1 : 0),
            "userid", userId, "phone", phone, "token", token, "platform", platform, "appversion", appVersion, "verified", verified);
    }

    /// <summary>type: 0 full name, 1 phone (after its code check), 2 username, 3 email, 4 address, 5 password; only that field changes.</summary>
    public IEnumerator ApiUpdateUserInfo(int userId, string token, int type, Action<bool, string> callback, string phone = "",
        string fullName = "", string address = "", string email = "", string password = "", string userName = "")
    {
        // Every field is posted on each call, and the unused ones go as their empty defaults; the
        // server picks the field by type.
        return Send<Account>(LocalPathUtils.API_UPDATE_USER_INFO, (res, message) => callback(Keep(res), message),
            "userid", userId, "token", token, "type", type, "phone", phone, "fullname", fullName, "address", address,
            "email", email, "password", password, "username", userName);
    }

    /// <summary>The callers send no picture, so the avatar bytes are not sent.</summary>
    public IEnumerator ApiUpdateProfileInfo(string profileName, string birthday, int gender, byte[] avatar, int profileId, string token, Action<bool, string> callback)
    {
        return Send<Account>(LocalPathUtils.API_UPDATE_PROFILE_INFO, (res, message) => callback(Keep(res), message),
            "profilename", profileName, "birthday", birthday, "gender", gender, "profileid", profileId, "token", token);
    }

    public IEnumerator ApiActiveCodeUpdateInfo(string phone, int userId, string token, string activeCode, string voucherId, Action<bool, string> callback)
    {
        return Send<Account>(LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO, (res, message) => callback(Keep(res), message),
            "phone", phone, "userid", userId, "token", token, "active_code", activeCode, "voucher_id", voucherId);
    }

    public IEnumerator ApiCheckPhone(string phone, string userId, string token, string voucherId, Action<bool, string> callback)
    {
        // Uses the voucher as well as the phone. Unlike the update calls, success here leaves the
        // cached account untouched.
        return Send<ResponseMessage>(LocalPathUtils.API_CHECK_PHONE, Done(callback),
            "phone", phone, "userid", userId, "token", token, "voucher_id", voucherId);
    }

    // ---- Notices, logs, sharing ----

    public IEnumerator ApiGetAllNotifies(string userId, Action<bool> callback)
    {
        return Send<Reply<List<NotifyData>>>(LocalPathUtils.API_GET_ALL_NOTIFY, (res, message) =>
        {
            // List and count are replaced together and only on success, so a failed refresh leaves
            // the previous notices showing.
            if (Ok(res))
            {
                notifyDatas = res.data;
                notifyCounter = res.unread;
            }
            callback(Ok(res));
        }, "userid", userId, "token", Token());
    }

    public IEnumerator ApiMarkReadNotify(string notifyId)
    {
        // No caller callback. The saved user id is sent, -1 if none is stored, and only the unread
        // count is refreshed from the reply.
        return Send<Reply<object>>(LocalPathUtils.API_MARK_READ_NOTIFY, (res, message) =>
        {
            if (Ok(res))
            {
                notifyCounter = res.unread;
            }
        }, "notifyid", notifyId, "userid", PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1), "token", Token());
    }

    public IEnumerator ApiSaveLogReport(string userId, string deviceId, string lessonId, string partId, string stepId, string code)
    {
        // Fire and forget: the outcome and message are ignored.
        return Send<ResponseMessage>(LocalPathUtils.API_SAVE_LOG_REPORT, (res, message) => { },
            "userid", userId, "deviceid", deviceId, "lessonid", lessonId, "partid", partId, "stepid", stepId, "code", code);
    }

    public IEnumerator ApiGetImageShare(string userId, string profileId, Action<bool> callback)
    {
        return Send<Reply<ShareImageData>>(LocalPathUtils.API_GET_IMAGE_SHARE, (res, message) =>
        {
            if (Ok(res))
            {
                dataShareImage = res.data;
            }
            callback(Ok(res));
        }, "userid", userId, "profileid", profileId, "token", Token());
    }

    // ---- Roadmap, lessons and scores ----

    public IEnumerator ApiGetListLevel(int productId, Action<bool, List<LevelItem>> callback)
    {
        // Data is passed through even when Ok is false; after a network error it is null, so
        // callers should check the bool first.
        return Send<Reply<List<LevelItem>>>(LocalPathUtils.API_LIST_LEVEL, (res, message) => callback(Ok(res), res?.data), "productid", productId);
    }

    public IEnumerator ApiGetListUnit(int levelId, Action<bool, List<UnitItem>> callback)
    {
        return Send<Reply<List<UnitItem>>>(LocalPathUtils.API_LIST_UNIT, (res, message) => callback(Ok(res), res?.data), "levelid", levelId);
    }

    public IEnumerator ApiGetListPart(int lessonId, Action<bool, List<PartItem>> callback)
    {
        return Send<Reply<List<PartItem>>>(LocalPathUtils.API_LIST_PART, (res, message) => callback(Ok(res), res?.data), "lessonid", lessonId);
    }

    /// <summary>Fills dataListGame with the part's exercises.</summary>
    public IEnumerator ApiGetListGame(int partId, Action<bool> callback)
    {
        return Send<Reply<DataPartDetail>>(LocalPathUtils.API_LIST_GAME, (res, message) =>
        {
            if (Ok(res))
            {
                dataListGame = res.data;
            }
            callback(Ok(res));
        }, "partid", partId);
    }

    /// <summary>Puts the exercise's data in dicData under its id, as PrepareSource.CallbackApiGetGameInfo expects.</summary>
    public IEnumerator ApiGetGameInfo(int exerciseId, Action<int, bool> callback)
    {
        return Send<Reply<Data>>(LocalPathUtils.API_JSON_GAME, (res, message) =>
        {
            if (Ok(res))
            {
                // The key is the id as text, e.g. 42 gives "42". The indexer overwrites an earlier
                // load of the same exercise instead of throwing on a duplicate key.
                dicData[exerciseId.ToString()] = res.data;
            }
            callback(exerciseId, Ok(res));
        }, "exerciseid", exerciseId);
    }

    /// <summary>Fills profileUser.</summary>
    public IEnumerator ApiGetProfileUser(int profileId, string token, Action<bool> callback)
    {
        return Send<Reply<ProfileData>>(LocalPathUtils.API_PROFILE_USER, (res, message) =>
        {
            if (Ok(res))
            {
                // The profile is wrapped in a new response object, so readers holding the old
                // profileUser keep the previous data.
                profileUser = new ProfileUserResponse { data = res.data };
            }
            callback(Ok(res));
        }, "profileid", profileId, "token", token);
    }

    /// <summary>Sends the part's point with upPoint's step scores; the reply's profile replaces profileUser.</summary>
    public IEnumerator ApiUpPoint(int profileId, string token, int levelId, int unitId, int lessonId, int partId, float point, Action<bool, string> callback)
    {
        // upPoint is serialized to JSON when this method is called, not when the coroutine runs,
        // so later changes to upPoint do not alter this request.
        return Send<Reply<ProfileData>>(LocalPathUtils.API_UP_POINT, (res, message) =>
        {
            if (Ok(res))
            {
                profileUser = new ProfileUserResponse { data = res.data };
            }
            callback(Ok(res), message);
        }, "profileid", profileId, "token", token, "levelid", levelId, "unitid", unitId, "lessonid", lessonId, "partid", partId,
            "point", point, "steps", JsonConvert.SerializeObject(upPoint));
    }
}
