using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sign-in by activation code: the code field, its confirm button and the panels for each
/// answer (failed, success, code already used, and the code step for a used code).
/// </summary>
public class ActiveCodeController : MonoBehaviour
{
    public TMP_InputField activeCode;
    public Button confirm;
    public ActiveCodeFailPanel activeFail;
    public ActiveCodeSuccessPanel successPanel;
    public UsedActiveCodePanel oldCodePanel;
    public PanelUsedCode_GetOTP otpPanel;
}
