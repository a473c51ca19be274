/*
 * Controls the phone-number login step. It prefills the phone field from stored user data, shows
 * the destination number for the OTP, and runs a 60-second countdown before the show button
 * reappears. Resending goes through a confirmation panel: ShowPanelResend opens it,
 * SetHidePanelReSend closes it, hides the button and restarts the countdown, and CancelResend only
 * closes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Text.RegularExpressions;
using Lean.Localization;

public class PhoneNumbersController : MonoBehaviour
{
    public GameObject panel_1;
    public GameObject panel_2;
    public GameObject panelConfirmResend;

    public Button back;
    public Button back_2;
    public Button send;
    public Button show;
    public TMP_InputField inputPhone;
    public TMP_InputField otp;

    public TMP_Text errrorPhone;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public TMP_Text toPhoneNumbers;

    public void Start()
    {
        // Reads APIRequest.instance in Start, so that instance and its userData must already be
        // set.
        inputPhone.text = APIRequest.instance.userData.phone;
    }
    public void SetTime(float _time)
    {
        // The remaining time stays below 60, so the minutes part is 00 and 5 renders as "00:05s".
        timer.text = "00:" + (_time % 60f).ToString("00") + "s";
    }
    public IEnumerator StartCountdown()
    {
        timer.text = "01:00s";
        timerPa.gameObject.SetActive(true);
        float timeGame = 60;
        while (timeGame > 0)
        {
            yield return new WaitForSeconds(1f);
            timeGame--;
            SetTime(timeGame);
        }
        timerPa.gameObject.SetActive(false);
        show.gameObject.SetActive(true);
    }

    //NẾU ĐÃ GỬI SĐT THÀNH CÔNG THÌ KÍCH HOẠT
    public void ShowPanelResend()
    {
        panelConfirmResend.gameObject.SetActive(true);
    }
    public void SetHidePanelReSend()
    {
        panelConfirmResend.gameObject.SetActive(false);
        show.gameObject.SetActive(false);
        // Each call starts a new coroutine; a second call before the first ends leaves two
        // countdowns writing the timer.
        StartCoroutine(StartCountdown());
    }
    public void SetTextToPhoneNumbers(string input)
    {
        string value = input.Trim();
        if (value.StartsWith("0"))
        {
            value = new Regex(Regex.Escape("0")).Replace(value, "+84", 1);
        }
        else if (value.StartsWith("84"))
        {
            // "84912" becomes "+84912"; numbers starting with other digits are shown unchanged.
            value = new Regex(Regex.Escape("84")).Replace(value, "+84", 1);
        }

        toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.", LeanLocalization.GetTranslationText("OTP_content", null, true), value);
    }
    //Nếu hủy sdt
    public void CancelResend()
    {
        panelConfirmResend.gameObject.SetActive(false);
    }
}
