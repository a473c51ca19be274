using TMPro;
using UnityEngine;

/// <summary>
/// Shown when the activation code was already used: names the phone it was used with.
/// </summary>
public class UsedActiveCodePanel : MonoBehaviour
{
    public TMP_Text content;

    /// <summary>
    /// Unless showFull is set, the three digits before the last three are masked, so
    /// "0912345678" shows as "0912***678".
    /// </summary>
    public void SetupPhoneTextInContent(bool showFull, string phone)
    {
        char[] chars = phone.ToCharArray();
        if (!showFull)
        {
            for (int i = chars.Length - 4; i > chars.Length - 7 && i >= 0; i--)
            {
                chars[i] = '*';
            }
        }
        content.text = new string(chars);
    }
}
