using TMPro;
using UnityEngine;

/// <summary>
/// Shown when an activation code is refused.
/// </summary>
public class ActiveCodeFailPanel : MonoBehaviour
{
    public TMP_Text message;

    public void ShowPanelFailed(string message)
    {
        this.message.text = message;
        gameObject.SetActive(true);
    }
}
