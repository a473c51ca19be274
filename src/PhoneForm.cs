/*
 * Drives the phone and OTP steps of a sign-up form. It shows the entered number on the OTP screen,
 * runs a one-minute resend countdown, and opens either a help popup or a policy page chosen by the
 * current language. SetHideBtnReSend starts the countdown: it hides the resend button, and
 * StartCountdown shows the button again once the timer reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PhoneForm : MonoBehaviour
{
    public GameObject step1;
    public GameObject step2;

    public TMP_InputField inputPhone;
    public TMP_Text errorPhone;
    public TMP_Text toPhoneNumbers;
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;

    public TMP_Text timerPa;
    public TMP_Text timer;
    public Button reSend;

    public GameObject PopUpPhone;

    public void SetTime(float _time)
    {
        // Only seconds under a minute are shown, so 59 gives "00:59s" and 0 gives "00:00s".
        timer.text = "00:" + (_time % 60f).ToString("00") + "s";
    }
    public IEnumerator StartCountdown()
    {
        timer.text = "01:00s";
        timerPa.gameObject.SetActive(true);
        // Each loop waits one second before decrementing, so the label counts from 59 down to 0
        // over about sixty seconds before the resend button reappears.
        float timeGame = 60;
        while (timeGame > 0)
        {
            yield return new WaitForSeconds(1);
            timeGame--;
            SetTime(timeGame);
        }
        timerPa.gameObject.SetActive(false);
        reSend.gameObject.SetActive(true);
    }
    public void SetHideBtnReSend()
    {
        reSend.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        input = input.Trim();

        // Normalises the number to the +84 form: "0912..." and "84912..." both become "+84912...".
        // Anything else, such as "+84...", is shown unchanged.
        if (input.StartsWith("0"))
        {
            string regexPattern = "^" + Regex.Escape("0");
            // The ^ anchor and the count of 1 replace only the leading prefix, not later zeros in
            // the number.
            input = new Regex(regexPattern).Replace(input, "+84", 1);
        }
        else if (input.StartsWith("84"))
        {
            string regexPattern = "^" + Regex.Escape("84");
            input = new Regex(regexPattern).Replace(input, "+84", 1);
        }

        // The line is the localized OTP_content text followed by the number in bold and a full
        // stop.
        toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.", LeanLocalization.GetTranslationText("OTP_content"), input);

    }

    public void OnclickWhyPhone()
    {
        Instantiate(PopUpPhone, this.gameObject.transform);
    }

    public void OnclickPolicy()
    {
        if (LeanLocalization.CurrentLanguage.Equals("English"))
        {
            Application.OpenURL("https://www.learnapp.example/privacy-policy");
        }
        else
        {
            Application.OpenURL("https://www.learnapp.example/chinh-sach-bao-mat");

        }
    }
}
