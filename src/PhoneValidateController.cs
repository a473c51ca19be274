/*
 * Runs a two-step phone verification flow. The user enters a number, the code asks the server for
 * a one-time code through APIRequest coroutines, and then it checks the code the user types and,
 * on success, saves the number to the user's profile. Static fields carry setup from whoever opens
 * the scene: getOTPDirectly with phoneNumbers makes Start request the code at once, and
 * isLoadedAdditiveType decides how the scene is left. Each request shows the WaitingCycle spinner
 * and hides it in its callback, while results and errors go to the fields of updatePhone.
 */
using Lean.Localization;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhoneValidateController : MonoBehaviour
{

    /// <summary>
    /// When a caller sets this to true, UnloadSceneByType unloads only this scene instead of
    /// loading Home.
    /// </summary>
    public static bool isLoadedAdditiveType = false;
    /// <summary>
    /// Statics outlive scene changes, so this flag, isLoadedAdditiveType and phoneNumbers stay set
    /// until ClearData resets them when the flow ends.
    /// </summary>
    public static bool getOTPDirectly = false;
    /// <summary>
    /// Holds the number that ResendOTP, ConfirmOTP and the profile update all send.
    /// </summary>
    public static string phoneNumbers = "";
    public PhoneNumbersController updatePhone;

    void Start()
    {
        GetOTPNow();
    }
    /// <summary>
    /// Runs only when getOTPDirectly is set and the stored number passes the length check. Unlike
    /// ConfirmPhoneNumbers, a failed request here still opens panel_2, with the server's message in
    /// errorOTP, so the user reaches the code step either way.
    /// </summary>
    private void GetOTPNow()
    {
        if (getOTPDirectly && CheckValidInputPhoneNubers(phoneNumbers))
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
            {
                if (!res)
                {
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(phoneNumbers);
                }
                else
                {
                    // Emptying the code field means a code typed for an earlier request is not
                    // sent again.
                    updatePhone.otp.text = "";
                    updatePhone.errorOTP.gameObject.SetActive(false);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(phoneNumbers);
                }
                // Both branches reach this line, which pairs with the WaitingForResponse call
                // before the request.
                WaitingCycle.HideCycle();
            }));
        }
    }
    /// <summary>
    /// The trimmed input must have at least 8 characters. For example, "1234567" fails before any
    /// request and shows the fixed message in errrorPhone.
    /// </summary>
    public void ConfirmPhoneNumbers()
    {
        var numbers = updatePhone.inputPhone.text.Trim();
        if (CheckValidInputPhoneNubers(numbers))
        {
            WaitingCycle.WaitingForResponse();
            // The number is stored before the server answers, so phoneNumbers holds the latest
            // submitted number even when this request fails.
            phoneNumbers = numbers;
            StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (res, res2) =>
            {
                if (!res)
                {
                    // Failures stay on step one, and panel_2 is not opened.
                    updatePhone.errrorPhone.text = res2;
                    updatePhone.errrorPhone.gameObject.SetActive(true);
                }
                else
                {
                    updatePhone.otp.text = "";
                    updatePhone.errorOTP.gameObject.SetActive(false);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(numbers);
                }
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            updatePhone.errrorPhone.text = "Số điện thoại không đúng";
            updatePhone.errrorPhone.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends a request for the stored phoneNumbers and only toggles errorOTP; the panel and the
    /// code field are left as they are.
    /// </summary>
    public void ResendOTP()
    {
        WaitingCycle.WaitingForResponse();
        StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
        {
            if (!res)
            {
                updatePhone.errorOTP.text = res2;
                updatePhone.errorOTP.gameObject.SetActive(true);
            }
            else
            {
                updatePhone.errorOTP.gameObject.SetActive(false);
            }
            WaitingCycle.HideCycle();
        }));
    }
    /// <summary>
    /// The trimmed code must have at least 4 characters, or it is rejected with a fixed message and
    /// no request. When the server accepts it, the code goes on to UpdatePhoneNumbers.
    /// </summary>
    public void ConfirmOTP()
    {
        var otp = updatePhone.otp.text.Trim();
        if (ValidateInputOTP(otp))
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2) =>
            {
                if (res)
                {
                    UpdatePhoneNumbers();
                }
                else
                {
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                }
                // The spinner is hidden as soon as the check returns, so the profile update
                // started above runs without it.
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            updatePhone.errorOTP.text = "Mã xác thực không đúng";
            updatePhone.errorOTP.gameObject.SetActive(true);
        }
    }
    private void UpdatePhoneNumbers()
    {
        // Uses the saved user id (-1 if none is stored) and the token, and sets that account's
        // phone to phoneNumbers; MesOnUpdatePhoneNumbers receives the result.
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN);
        StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, token, 1, MesOnUpdatePhoneNumbers,phoneNumbers));
    }
    /// <summary>
    /// On success it shows an OK dialog under this object, and only its OK answer leaves the scene.
    /// A failure with an empty message shows nothing.
    /// </summary>
    private void MesOnUpdatePhoneNumbers(bool res, string res1)
    {
        if (res)
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/phoneVerified"),
                LeanLocalization.GetTranslationText("hocthu_inputphone_btn1"), "", "", _desiredDialog: PopupManager.DialogType.OkDialog, parent: transform, _dialogAnswer: (() =>
                {
                    UnloadSceneByType();
                }));
        }
        else if (!string.IsNullOrEmpty(res1))
        {
            updatePhone.errorOTP.text = res1;
            updatePhone.errorOTP.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Counts characters only, so any string of 8 or more characters passes.
    /// </summary>
    private bool CheckValidInputPhoneNubers(string numbersInput)
    {
        if (numbersInput.Length < 8)
        {
            return false;
        }
        return true;
    }
    private bool ValidateInputOTP(string otp)
    {
        if (otp.Length < 4)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Goes back to number entry by hiding panel_2 and the number error.
    /// </summary>
    public void BackFromStep2()
    {
        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.panel_2.SetActive(false);
    }
    /// <summary>
    /// ClearData runs before leaving in both branches, so the next time the flow opens it starts
    /// from the default static values.
    /// </summary>
    private void UnloadSceneByType()
    {
        if (isLoadedAdditiveType)
        {
            ClearData();
            SceneManager.UnloadSceneAsync("PhoneValidate");
        }
        else
        {
            ClearData();
            SceneManager.LoadScene("Home");
        }
    }
    /// <summary>
    /// Leaves the same way as a confirmed number, but without a server request.
    /// </summary>
    public void CancelValidatePhone()
    {
        UnloadSceneByType();
    }

    private void ClearData()
    {
        isLoadedAdditiveType = false;
        getOTPDirectly = false;
        phoneNumbers = "";
    }
}
