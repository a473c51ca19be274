/*
 * Shows the masked destination number on the OTP panel and runs a 60-second resend countdown.
 * SetHideBtnReSend hides the resend button and starts the countdown coroutine, which calls SetTime
 * each second and shows the button again at zero. ReplaceNumberToSpecialCharacter masks three
 * digits and then passes the number to SetTextToPhoneNumbers, which rewrites a leading 0 or 84 as
 * +84.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;
using Lean.Localization;

public class PanelUsedCode_GetOTP : MonoBehaviour
{
    public TMP_Text content;
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public Button resendOTP;
    public void SetTime(float _time)
    {
        // Only seconds are shown, so the minutes part is fixed at 00 and 59 renders as "00:59s".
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
        resendOTP.gameObject.SetActive(true);
    }

    public void SetHideBtnReSend()
    {
        resendOTP.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }
    public void SetTextToPhoneNumbers(string input)
    {
        string value = input.Trim();
        if (value.StartsWith("0"))
        {
            // A count of 1 replaces only the first match, so "0912" becomes "+84912".
            value = new Regex(Regex.Escape("0")).Replace(value, "+84", 1);
        }
        else if (value.StartsWith("84"))
        {
            value = new Regex(Regex.Escape("84")).Replace(value, "+84", 1);
        }
        content.text = string.Format("{0} <b>{1}</b>.", LeanLocalization.GetTranslationText("OTP_content", null, true), value);
    }
    public void ReplaceNumberToSpecialCharacter(string origin)
    {
        char[] chars = origin.ToCharArray();
        // Stars the 4th to 6th characters from the end, so "0912345678" becomes "0912***678"; the
        // input needs at least six characters.
        for (int i = chars.Length - 4; i > chars.Length - 7; i--)
        {
            chars[i] = '*';
        }
        SetTextToPhoneNumbers(new string(chars));
    }

}
