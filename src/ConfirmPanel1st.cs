using TMPro;
using UnityEngine;

/// <summary>
/// First confirm step: accept the attached phone or verify one.
/// </summary>
public class ConfirmPanel1st : MonoBehaviour
{
    public TMP_InputField inputNumbers;
    public TMP_Text errorText;

    public void SetInputStyleByActiveState(int activeState, int isVoucher, string attachPhone)
    {
    }
}
