using TMPro;
using UnityEngine;

/// <summary>
/// Confirm step for changing to another phone number.
/// </summary>
public class ConfirmPanel2nd : MonoBehaviour
{
    public TMP_InputField intputNumbers;
    public TMP_Text errorPhone;
}
