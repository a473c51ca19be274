/*
 * Drives the PC login screen through the panels held in PCForm. It validates typed input, starts
 * APIRequest coroutines and, in their callbacks, either shows an error or moves on.
 * Username/password login loads the Home scene on success. Activation-code login shows a success
 * panel; GoToConfirmPanel then opens the user-info form, and ConfirmUserInfo chains three requests
 * before Home. The user id and token are read from PlayerPrefs, so those steps rely on values
 * stored there earlier.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PCRegisterLogin : MonoBehaviour
{
    public PCForm form;

    private string GetDeviceID()
    {
        string deviceId;
        // An unsupported platform yields an empty id, and requests still go out with that blank
        // value.
        if (SystemInfo.deviceUniqueIdentifier != SystemInfo.unsupportedIdentifier)
        {
            deviceId = SystemInfo.deviceUniqueIdentifier;
        }
        else
        {
            deviceId = "";
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }
        return deviceId;
    }

    public void PCLoginByUserNameAndPassword()
    {
        PCLoginForm loginForm = form.login;
        string username = loginForm.GetUserName();
        string password = loginForm.GetPassword();

        // Blank input never reaches the server and gets a fixed Vietnamese failure message
        // instead.
        if (ValidateInputText(username) == false || ValidateInputText(password) == false)
        {
            loginForm._errorObj.GetComponentInChildren<TMPro.TMP_Text>().text = "Đăng nhập không thành công. Vui lòng thử lại";
            loginForm._errorObj.SetActive(true);
            return;
        }
        APIRequest api = APIRequest.instance;
        // Device details come from fields on the shared APIRequest instance; PCLoginSuccess
        // receives the outcome.
        StartCoroutine(api.ApiLoginByUserNameAndPassword(username, password, GetDeviceID(), api.deviceName, api.deviceModel,
            api.ramdevice, api.screenSize, api.openGL_ES_Versions, api.osSystem, PCLoginSuccess));
    }

    private void PCLoginSuccess(int res, string res1, string res2)
    {
        // Only a result code of 1 counts as success; any other code shows res1 in the error
        // object.
        if (res == 1)
        {
            NextToSceneHome();
            return;
        }
        form.login._errorObj.SetActive(true);
        form.login._errorObj.GetComponentInChildren<TMPro.TMP_Text>().text = res1;
    }

    public void PCShowActiveCode()
    {
        form.activeCode.gameObject.SetActive(true);
        form.login.gameObject.SetActive(false);
    }

    public void PCBackToLogin()
    {
        form.login.gameObject.SetActive(true);
        form.activeCode.gameObject.SetActive(false);
    }

    private int GetIntPlayerPref(string key)
    {
        // -1 marks a key that was never stored.
        return PlayerPrefs.GetInt(key, -1);
    }

    private string GetStringPlayerPref(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public void PCLoginByActiveCode()
    {
        var accountActiveString = form.activeCode.GetActiveCode();

        // If no user id was saved, -1 is sent with the request.
        int userId = GetIntPlayerPref(DataInfo.KEY_USER_ID);

        // An empty or blank code returns silently, without showing the error object.
        if (ValidateInputText(accountActiveString) == false)
        {
            return;
        }
        APIRequest api = APIRequest.instance;
        // The third callback value is dropped and the int result becomes a bool, with 1 meaning
        // success.
        StartCoroutine(api.ApiLoginByActiveCode(accountActiveString, GetDeviceID(), userId, api.deviceName, api.deviceModel,
            api.ramdevice, api.screenSize, api.openGL_ES_Versions, api.osSystem, (res, res1, phone) => PCActiveCodeSuccess(res == 1, res1)));
    }

    private void PCActiveCodeSuccess(bool res, string res1)
    {
        if (res)
        {
            form.activeCode._panelSuccess.SetActive(true);
        }
        else
        {
            // A failure with no message leaves the screen unchanged.
            if (!string.IsNullOrEmpty(res1))
            {
                form.activeCode._error.GetComponentInChildren<TMPro.TMP_Text>().text = res1;
                form.activeCode._error.SetActive(true);
            }
        }
    }

    public void GoToConfirmPanel()
    {
        form.confirmInfo.gameObject.SetActive(true);
        form.activeCode.gameObject.SetActive(false);
    }

    public void ConfirmUserInfo()
    {
        PCConfirmUserInfo confirmForm = form.confirmInfo;
        string fullname = confirmForm.GetFullName();
        string phone = confirmForm.GetPhoneNumbers();
        string address = confirmForm.GetAddress();
        int userId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        string accToken = GetStringPlayerPref(DataInfo.KEY_TOKEN);
        MainInfo info = APIRequest.instance.userInfo.info;
        // Only the phone is sent here. Full name and address are captured by the lambda for the
        // later saves, and res1 is ignored.
        StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phone, userId, accToken, info.active_code, info.voucher_id,
            (res, res1) => UpdateUserInfoSuccess(res, userId, accToken, fullname, address)));
    }

    /// <summary>
    /// Failure returns without any visible feedback. Success saves the typed full name, then the
    /// address, and Home opens whatever those saves answer.
    /// </summary>
    private void UpdateUserInfoSuccess(bool res, int userId, string accToken, string fullname, string address)
    {
        if (res)
        {
            // The address save starts inside the full-name save's callback, so the two requests
            // run one after the other.
            StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, accToken, 0, (res1, res2) =>
                StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, accToken, 4, (res3, res4) => NextToSceneHome(), address: address)), fullName: fullname));
            return;
        }
    }

    public void NextToSceneHome()
    {
        SceneManager.LoadScene("Home");
    }

    public void OnClickPCForgotPassword()
    {
        form.forgotPass.SetActive(true);
        form.login.gameObject.SetActive(false);
    }

    public void OnClickBackBtn()
    {
        form.login.gameObject.SetActive(true);
        form.forgotPass.SetActive(false);
    }

    bool ValidateInputText(string text)
    {
        // Rejects null, empty and whitespace-only text such as "   ".
        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        return true;
    }
}
