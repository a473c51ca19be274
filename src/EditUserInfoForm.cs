using TMPro;
using UnityEngine;

/// <summary>
/// Form that edits one account field.
/// </summary>
public class EditUserInfoForm : MonoBehaviour
{
    public TMP_Text title;
    public TMP_InputField inputResult;
    public TMP_Text errorText;
}
