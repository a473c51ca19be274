using System.Text.RegularExpressions;
using Lean.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// Code step of the confirm flow.
/// </summary>
public class ConfirmPanel3rd : MonoBehaviour
{
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;
    public TMP_Text toPhoneNumbers;

    /// <summary>
    /// As PhoneNumbersController.SetTextToPhoneNumbers: a leading 0 or 84 becomes "+84", shown
    /// bold after the localised "OTP_content".
    /// </summary>
    public void SetTextToPhoneNumbers(string input)
    {
        string value = input.Trim();
        if (value.StartsWith("0"))
        {
            value = new Regex(Regex.Escape("0")).Replace(value, "+84", 1);
        }
        else if (value.StartsWith("84"))
        {
            value = new Regex(Regex.Escape("84")).Replace(value, "+84", 1);
        }
        toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.", LeanLocalization.GetTranslationText("OTP_content", null, true), value);
    }
}
