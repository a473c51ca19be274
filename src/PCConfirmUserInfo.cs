/*
 * User-info confirmation form: it exposes its fields and update button, and returns full name,
 * phone and address each with surrounding whitespace trimmed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PCConfirmUserInfo : MonoBehaviour
{
    public TMP_InputField _fullName;
    public TMP_InputField _phone;
    public TMP_InputField _address;
    public Button _btnUpdate;

    public string GetFullName()
    {
        return _fullName.text.Trim();
    }

    public string GetPhoneNumbers()
    {
        return _phone.text.Trim();
    }
    public string GetAddress()
    {
        return _address.text.Trim();
    }
}
