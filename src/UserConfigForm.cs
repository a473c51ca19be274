/*
 * Runs the account settings screen. At Start it mirrors stored preferences and cached profile data
 * into toggles. It edits profile fields and the password through shared forms, and changes the
 * phone number through an OTP flow. The stamp field threads each edit through the code: EditInfo
 * records the field, AcceptInfoUser validates it and writes it into APIRequest.instance.userData,
 * and Save sends every value with stamp as the field id. After that, FillDataUserInfo refreshes
 * the list. The phone flow keeps the accepted number in phoneNumbers, so resending, checking and
 * saving all use the same number.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UserConfigForm : MonoBehaviour
{
    public PhoneNumbersController updatePhone;
    public UserInfoConfig infoConfig;
    public EditUserInfoForm formEdit;
    public EditUserPasswordForm formEditPassword;
    public TMP_Text textVersion;
    public GameObject OnOffPhuDe;
    public GameObject GioiTinh;
    public GameObject PanelQuanLyThietBi;
    public GameObject panelLanguages;

    /// <summary>
    /// This is the field being edited. EditInfo sets it, and AcceptInfoUser, Save and the save
    /// callbacks read it. A value of 1 means the phone number, 5 means the password, and -1 means
    /// nothing has been chosen yet.
    /// </summary>
    private int stamp = -1;   //0: fullname, 2: username, 3: email, 4: address
    /// <summary>
    /// Set by ConfirmPhoneNumbers once the typed number passes the length check. ResendOTP,
    /// ConfirmOTP and UpdatePhoneNumbers reuse it, so they depend on that step having run first.
    /// </summary>
    private string phoneNumbers = "";

    private void Start()
    {
        // A missing key defaults to "0", so the OnOffPhuDe toggle starts off until OnClickBtnPhuDe
        // stores "1".
        if (PlayerPrefs.GetString("Sub_UnSub", "0") == "0")
        {
            OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(true);
        }
        // Needs userInfo loaded with at least one entry in users. Any gender other than 0 shows
        // the GioiTinh toggle as on.
        if (APIRequest.instance.userInfo.users[0].gender == 0)
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(true);

        }

        textVersion.text = "Version " + Application.version;
    }

    #region USER_CONFIG
    private void FillDataUserInfo()
    {
        // Rebuilds userData from the server copy in userInfo.info, replacing any values
        // AcceptInfoUser wrote into it, then pushes those values into the list view.
        UserInfo userInfo = APIRequest.instance.userInfo;
        APIRequest.instance.userData = ConvertToDisplayData(userInfo);

        UserData displayData = APIRequest.instance.userData;
        infoConfig.Initialize(displayData.fullName, displayData.phone, displayData.userName, displayData.email, displayData.address, displayData.password);
    }

    private UserData ConvertToDisplayData(UserInfo userInfo)
    {
        // Copies the six text fields one to one, with no trimming or checking here.
        return new UserData
        {
            fullName = userInfo.info.full_name,
            phone = userInfo.info.phone,
            address = userInfo.info.address,
            email = userInfo.info.email,
            userName = userInfo.info.username,
            password = userInfo.info.password
        };
    }

    public void EditInfo(int field)
    {
        // Stamp is set before branching, so AcceptInfoUser and Save later know which field the
        // open form belongs to.
        stamp = field;

        // Phone (1) and password (5) have their own forms. Every other value falls through to the
        // shared edit form.
        if (field == 1)
        {
            ShowFormUpdatePhoneNumbers();
            return;
        }

        if (field == 5)
        {
            formEditPassword.errorText.gameObject.SetActive(false);
            formEditPassword.gameObject.SetActive(true);
            return;
        }

        // Values other than 0, 2, 3 and 4 still open the edit form, with an empty title and empty
        // text because no case matches.
        SetTitleForEditPanel(field);
    }

    private void SetTitleForEditPanel(int field)
    {
        UserData userData = APIRequest.instance.userData;
        TMP_InputField inputField = formEdit.inputResult;
        string textLabel = "";
        string textResult = "";
        // One input field serves every field. Username and email set only the content type and
        // limit, so they keep the line, keyboard and validation settings of whichever field was
        // opened before them.
        switch (field)
        {
            case 0:  //FULLNAME
                textLabel = LeanLocalization.GetTranslationText("user/fullname");
                textResult = userData.fullName;
                inputField.characterLimit = 255;
                inputField.contentType = TMP_InputField.ContentType.Standard;
                inputField.lineType = TMP_InputField.LineType.SingleLine;
                inputField.inputType = TMP_InputField.InputType.Standard;
                inputField.keyboardType = TouchScreenKeyboardType.Default;
                inputField.characterValidation = TMP_InputField.CharacterValidation.Name;
                break;
            case 2:  //USERNAME
                textLabel = LeanLocalization.GetTranslationText("user/username");
                textResult = userData.userName;
                inputField.contentType = TMP_InputField.ContentType.Alphanumeric;
                inputField.characterLimit = 255;
                break;
            case 3:  //EMAIL
                textLabel = LeanLocalization.GetTranslationText("user/email");
                textResult = userData.email;
                inputField.contentType = TMP_InputField.ContentType.EmailAddress;
                inputField.characterLimit = 255;
                break;
            case 4:  //ADDRESS
                textLabel = LeanLocalization.GetTranslationText("user/address");
                textResult = userData.address;
                inputField.characterLimit = 255;
                inputField.contentType = TMP_InputField.ContentType.Standard;
                inputField.lineType = TMP_InputField.LineType.SingleLine;
                inputField.inputType = TMP_InputField.InputType.Standard;
                inputField.keyboardType = TouchScreenKeyboardType.Default;
                inputField.characterValidation = TMP_InputField.CharacterValidation.None;
                break;
        }

        formEdit.title.text = textLabel;
        // The label doubles as the placeholder text. The error line is hidden so a message from an
        // earlier attempt does not carry over.
        formEdit.inputResult.placeholder.GetComponent<TMP_Text>().text = textLabel;
        formEdit.inputResult.text = textResult;
        formEdit.errorText.gameObject.SetActive(false);
        formEdit.gameObject.SetActive(true);
    }

    public void AcceptInfoUser()
    {
        // userData is changed in place before the request. After a failed save it still holds the
        // unsaved value until FillDataUserInfo runs again.
        UserData userData = APIRequest.instance.userData;
        // Trimmed first, so " abc " is checked and stored as "abc".
        string input = formEdit.inputResult.text.Trim();

        switch (stamp)
        {
            case 0:
                userData.fullName = input;
                break;
            case 2:
                // Usernames may contain only letters, digits and underscores: "user_01" passes,
                // and "user 01" fails on the space. A failure shows the error and returns without
                // saving.
                if (CheckValidInputUsername(input))
                {
                    userData.userName = input;
                }
                else
                {
                    formEdit.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidUsername");
                    formEdit.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            case 3:
                if (CheckValidInputEmail(input))
                {
                    userData.email = input;
                }
                else
                {
                    formEdit.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidEmail");
                    formEdit.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            case 4:
                userData.address = input;
                break;
            case 5:
                // The password comes from the separate password form. It uses the username
                // character rule plus a minimum of 6 characters, so "abc12" fails on length and
                // "abc_123" passes.
                string newPass = formEditPassword.inputPasswordResult.text.Trim();
                if (CheckValidInputUsername(newPass) && newPass.Length >= 6)
                {
                    userData.password = newPass;
                }
                else
                {
                    formEditPassword.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidPassword");
                    formEditPassword.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
        }
        // Cases 0 and 4 reach this without checks. Any other stamp value, such as -1 or 1, also
        // reaches it, with userData unchanged.
        SaveUserInfo(userData);
    }

    public void BackFromEditInfo()
    {
        formEdit.gameObject.SetActive(false);
    }

    public void BackFromPassword()
    {
        formEditPassword.gameObject.SetActive(false);
    }

    private void SaveUserInfo(UserData dataSave)
    {
        // On success the callback closes whichever form stamp points to and reloads the displayed
        // info. Failures are shown inside Save, and the form stays open.
        Save(dataSave, () =>
        {
            UnityEngine.Debug.Log("Save done!");
            if (stamp != 5)
            {
                BackFromEditInfo();
            }
            else
            {
                BackFromPassword();
            }
            FillDataUserInfo();
        });
    }

    private void Save(UserData dataSave, Action action)
    {
        // Missing keys give -1 and an empty token, which are passed on unchanged.
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        // Null or whitespace-only values become "", so the request never receives null strings.
        // For example, an address of "   " is sent as "".
        string fullName = string.IsNullOrWhiteSpace(dataSave.fullName) ? "" : dataSave.fullName;
        string phone = string.IsNullOrWhiteSpace(dataSave.phone) ? "" : dataSave.phone;
        string userName = string.IsNullOrWhiteSpace(dataSave.userName) ? "" : dataSave.userName;
        string email = string.IsNullOrWhiteSpace(dataSave.email) ? "" : dataSave.email;
        string address = string.IsNullOrWhiteSpace(dataSave.address) ? "" : dataSave.address;
        string password = string.IsNullOrWhiteSpace(dataSave.password) ? "" : dataSave.password;

        // All six values are sent, with stamp telling the API which field changed. On failure, the
        // server message appears under the password form when stamp is 5 and under the edit form
        // otherwise.
        StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, token, stamp, (bool res, string res2) =>
        {
            if (res)
            {
                action?.Invoke();
            }
            else
            {
                if (stamp != 5)
                {
                    formEdit.errorText.text = res2;
                    formEdit.errorText.gameObject.SetActive(true);
                }
                else
                {
                    formEditPassword.errorText.text = res2;
                    formEditPassword.errorText.gameObject.SetActive(true);
                }

            }
        }, phone, fullName, address, email, password, userName));
    }
    //–––––––––––––––––––––––––––––––
    #endregion

    #region USER_INFO_CONFIG

    // Temp callback - close User Config
    public void UserConfigBack()
    {
        // English hides the notification and active-code buttons on the account panel; every other
        // language shows them.
        if(LeanLocalization.CurrentLanguage.Equals("English"))
        {
            PanelAccountDetail.instance.BtnNotify.SetActive(false);

            PanelAccountDetail.instance.btnActiveCode.SetActive(false);

        }
        else
        {
            PanelAccountDetail.instance.BtnNotify.SetActive(true);

            PanelAccountDetail.instance.btnActiveCode.SetActive(true);

        }
        
        MainInfo userInfo = APIRequest.instance.userInfo.info;
        // Needs a PanelAccountDetail on an ancestor. That panel is refreshed with the name, id and
        // VIP days before this screen destroys its own object.
        GetComponentInParent<PanelAccountDetail>().Initialize(userInfo.full_name, userInfo.id.ToString(), userInfo.days_vip.ToString());
        Destroy(this.gameObject);
    }

    // Click Info User from User Config
    public void ShowUserInfo()
    {
        // English gets only the unavailable dialog and never reaches the info list.
        if(LeanLocalization.CurrentLanguage.Equals("English"))
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () =>
            {

            }, null);
            return;
        }
        MainInfo userInfo = APIRequest.instance.userInfo.info;
        // Without a phone number, the info list is skipped and the phone update form opens
        // instead.
        if(string.IsNullOrEmpty(userInfo.phone))
        {
            ShowFormUpdatePhoneNumbers();
            return;
        }

        FillDataUserInfo();
        infoConfig.gameObject.SetActive(true);
    }

    public void BackFromListInfo()
    {
        infoConfig.gameObject.SetActive(false);
    }

    public void OnClickBtnLogOut()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("logout"), LeanLocalization.GetTranslationText("message/wantLogout"), "", LeanLocalization.GetTranslationText("common/yes"), LeanLocalization.GetTranslationText("common/no"),
                PopupManager.DialogType.YesNoDialog, null, () =>
                {
                    // Removes every stored preference, including the user id, token and Sub_UnSub
                    // keys this class reads. It then clears the cached userInfo before loading
                    // FirstScene.
                    PlayerPrefs.DeleteAll();
                    APIRequest.instance.userInfo = null;
                    SceneManager.LoadScene("FirstScene");

                    if (UnityWebGLSpeechDetection.ProxySpeechDetectionPlugin.process != null)
                    {
                        Process[] localByName = Process.GetProcessesByName("chrome");
                        foreach (Process item in localByName)
                        {
                            item.Kill();
                        }
						UnityWebGLSpeechDetection.ProxySpeechDetectionPlugin.process.CloseMainWindow();
					}

                }, null);
    }

    public void OnClickBtnPhuDe()
    {
        // Only Vietnamese can change this option; other languages fall through to the unavailable
        // dialog below.
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {

            string path = Application.persistentDataPath + "/VideoGame";
            string path1 = Application.persistentDataPath + "/VideoGame1";

            DirectoryInfo directory = new DirectoryInfo(path);
            DirectoryInfo directory1 = new DirectoryInfo(path1);

            // Both directories and the four video keys below are deleted on every click, whichever
            // way the toggle is about to go.
            if (directory.Exists)
                directory.Delete(true);
            if (directory1.Exists)
                directory1.Delete(true);


            PlayerPrefs.DeleteKey("Video516");
            PlayerPrefs.DeleteKey("Video517");
            PlayerPrefs.DeleteKey("Video518");
            PlayerPrefs.DeleteKey("Video519");

            // Flips the toggle and stores "1" when it turns on and "0" when it turns off, which is
            // the value Start reads.
            if (OnOffPhuDe.transform.GetChild(0).gameObject.activeSelf)
            {
                OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
                PlayerPrefs.SetString("Sub_UnSub", "0");
            }
            else
            {
                OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(true);
                PlayerPrefs.SetString("Sub_UnSub", "1");
            }
            return;
        }
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () =>
            {

            }, null);
        

    }

    public void OnClickButonGioiTinh()
    {
        int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // The toggle is flipped before the request is sent. Turning off sends gender 0 and turning
        // on sends 1, with profile name and birthday kept from users[0] and an empty byte array.
        if (GioiTinh.transform.GetChild(0).gameObject.activeSelf)
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(false);
            StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name, APIRequest.instance.userInfo.users[0].birthday, 0, new byte[0], profileId, token, Callbackgender));
        }
        else
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(true);
            StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name, APIRequest.instance.userInfo.users[0].birthday, 1, new byte[0], profileId, token, Callbackgender));
        }
    }

    public void Callbackgender(bool isSuccess, string message)
    {
        if (isSuccess)
        {
            UnityEngine.Debug.Log("UPDATE THANH CONG GENDER");
        }
        else
        {
            UnityEngine.Debug.Log("UPDATE KHONG THANH CONG GENDER");
            // On failure the toggle is reset from users[0].gender. That cached value is not
            // changed here on success, so a later failure reverts to whatever it still holds.
            GioiTinh.transform.GetChild(0).gameObject.SetActive(APIRequest.instance.userInfo.users[0].gender != 0);

        }
    }

    public void OnClickBtnDevices()
    {
        if(LeanLocalization.CurrentLanguage.Equals("English"))
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () =>
            {

            }, null);
            return;
        }
        // Device management needs phone_validated equal to 1; otherwise a dialog offers
        // verification.
        if (APIRequest.instance.userInfo.info.phone_validated == 1)
        {
            Instantiate(PanelQuanLyThietBi, gameObject.transform);
        }
        else
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/manageDevices"), "", LeanLocalization.GetTranslationText("common/skip"), LeanLocalization.GetTranslationText("common/verify"),
               PopupManager.DialogType.YesNoDialog, null, () =>
               {
               },
               () =>
               {
                // These static values are set before the additive load, so they are in place when
                // the PhoneValidate scene opens on top of this one.
                PhoneValidateController.isLoadedAdditiveType = true;
                   PhoneValidateController.getOTPDirectly = true;

                   PhoneValidateController.phoneNumbers = APIRequest.instance.userInfo.info.phone;
                   SceneManager.LoadScene("PhoneValidate", LoadSceneMode.Additive);
               }, "");
        }
    }

    void ReceivedOTP(bool res, string res2)
    {
    }

    public void OnClickBtnNetwork3G4G()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () =>
        {

        }, null);

    }
    //–––––––––––––––––––––––––––––––
    #endregion

    #region CHECK_INPUT
    private bool CheckValidInputUsername(string textInput)
    {
        // Null or empty input fails at once, before the regex runs.
        if (string.IsNullOrEmpty(textInput)) return false;
        string pattern = @"^[a-zA-Z0-9_]+$";

        return Regex.IsMatch(textInput, pattern);
    }

    private bool CheckValidInputEmail(string textInput)
    {
        string emailPattern = @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$";

        return Regex.IsMatch(textInput, emailPattern);
    }

    private bool CheckValidInputPhoneNubers(string numbersInput)
    {
        // Only length is checked: "0912345" (7 characters) fails, and any 8 or more characters
        // pass, digits or not.
        if (numbersInput.Length < 8) return false;

        return true;
    }

    private bool ValidateInputOTP(string otp)
    {
        // Four or more characters of any kind pass.
        if (otp.Length < 4) return false;
        return true;
    }

    //–––––––––––––––––––––––––––––––
    #endregion

    #region UPDATE_PHONE_NUMBERS
    private int GetIntPlayerPref(string key)
    {
        // Returns -1 when the key is missing.
        return PlayerPrefs.GetInt(key, -1);
    }

    private string GetStringPlayerPref(string key)
    {
        // Returns an empty string when the key is missing.
        return PlayerPrefs.GetString(key, "");
    }

    private void ShowFormUpdatePhoneNumbers()
    {
        MainInfo mainInfo = APIRequest.instance.userInfo.info;

        // Prefills the stored phone number or clears the field, and hides any old error before the
        // form is shown.
        if(!string.IsNullOrEmpty(mainInfo.phone))
        {
            updatePhone.inputPhone.text = mainInfo.phone;
        }
        else
        {
            updatePhone.inputPhone.text = "";
        }

        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.gameObject.SetActive(true);
    }

    public void BackFromUpdatePhone()
    {
        updatePhone.gameObject.SetActive(false);
    }

    public void BackFromStep2()
    {
        // Hides only the OTP step; the phone entry form stays open.
        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.panel_2.SetActive(false);
    }

    public void ConfirmPhoneNumbers()
    {
        string numbers = updatePhone.inputPhone.text.Trim();
        if (CheckValidInputPhoneNubers(numbers))
        {
            WaitingCycle.WaitingForResponse();
            // Stored before the request returns, so ResendOTP and ConfirmOTP use this number even
            // if the OTP request then fails.
            phoneNumbers = numbers;
            StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (bool res, string res2) =>
            {
                if (!res)
                {
                    updatePhone.errrorPhone.text = res2;
                    updatePhone.errrorPhone.gameObject.SetActive(true);
                }
                else
                {
                    // On success the OTP step opens with an empty code, no error and the number
                    // shown in +84 form. In both branches the waiting indicator is hidden
                    // afterwards.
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
            updatePhone.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
            updatePhone.errrorPhone.gameObject.SetActive(true);
        }
    }

    public void ResendOTP()
    {
        WaitingCycle.WaitingForResponse();
        // Sends to the stored number, not to whatever is now in the input field.
        StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (bool res, string res2) =>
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

    public void ConfirmOTP()
    {
        string otp = updatePhone.otp.text.Trim();
        if (ValidateInputOTP(otp))
        {
            WaitingCycle.WaitingForResponse();
            // A valid code moves straight on to UpdatePhoneNumbers. The waiting indicator is
            // hidden as soon as the check returns, before the update request finishes.
            StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (bool res, string res2) =>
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
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            updatePhone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
            updatePhone.errorOTP.gameObject.SetActive(true);
        }

    }

    private void UpdatePhoneNumbers()
    {
        int userId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);

        // Sends field id 1 with only the phone number, whereas Save sends all fields.
        StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, token, 1, MesOnUpdatePhoneNumbers, phoneNumbers));
    }

    private void MesOnUpdatePhoneNumbers(bool res, string res1)
    {
        if (res)
        {
            UnityEngine.Debug.Log("Update user phone numbers success!");
            // On success the info list is refreshed and shown, and both phone panels close.
            FillDataUserInfo();
            infoConfig.gameObject.SetActive(true);

            updatePhone.panel_2.SetActive(false);
            updatePhone.gameObject.SetActive(false);
        }
        else
        {
            // An empty failure message leaves the OTP error line as it was.
            if (!string.IsNullOrEmpty(res1))
            {
                updatePhone.errorOTP.text = res1;
                updatePhone.errorOTP.gameObject.SetActive(true);
            }
        }
    }

    //–––––––––––––––––––––––––––––––
    #endregion

    #region RATE_APP

    public void OnClickRateApp()
    {
        // Rating, sharing and the about page are handled by the HomeManager singleton.
        HomeManager.instance.RateApp();
    }

    public void OnClickChiaSeUngDung()
    {
        HomeManager.instance.ShareApp();
    }

    public void OnClickVeChungToi()
    {
        HomeManager.instance.VeChungToi();
    }
    #endregion

    #region Chage Learn Language
    public void OnClickBtnLanguage()
    {
        // The language option only shows the unavailable dialog.
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () =>
        {
        }, null);
        return;
    }
    #endregion
}
