using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First confirm step: accept the attached phone or verify one.
/// </summary>
public class ConfirmPanel1st : MonoBehaviour
{
    public TMP_InputField inputNumbers;
    public TMP_Text errorText;
    // AcceptNow takes the attached phone as it is; VerifyPhoneNow sends a code to it.
    public Button acceptNow;
    public Button verifyNow;

    /// <summary>
    /// An attached phone is shown read-only; without one the user types a number
    /// (VerifyPhoneFromUserInput(0)). A voucher's phone is accepted without a code only once the
    /// account is active (state 1).
    /// </summary>
    public void SetInputStyleByActiveState(int activeState, int isVoucher, string attachPhone)
    {
        bool attached = !string.IsNullOrEmpty(attachPhone);
        inputNumbers.text = attached ? attachPhone : "";
        inputNumbers.interactable = !attached;
        acceptNow.gameObject.SetActive(attached && (isVoucher != 1 || activeState == 1));
        verifyNow.gameObject.SetActive(attached);
        errorText.gameObject.SetActive(false);
    }
}
