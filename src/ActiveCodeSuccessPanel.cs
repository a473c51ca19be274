using TMPro;
using UnityEngine;

/// <summary>
/// Shown when an activation code is accepted.
/// </summary>
public class ActiveCodeSuccessPanel : MonoBehaviour
{
    public TMP_Text message;

    public void ShowPanelSuccess(string message)
    {
        this.message.text = message;
        gameObject.SetActive(true);
    }
}
