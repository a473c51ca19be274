using TMPro;
using UnityEngine;

/// <summary>
/// Form that edits the password.
/// </summary>
public class EditUserPasswordForm : MonoBehaviour
{
    public TMP_InputField inputPasswordResult;
    public TMP_Text errorText;
}
