using UnityEngine;

/// <summary>
/// Confirms the account info after an activation code: accept or give a phone (panel 1), type
/// another phone (panel 2), enter the code sent to it (panel 3).
/// </summary>
public class ConfirmInfomation : MonoBehaviour
{
    public ConfirmPanel1st panel_1st;
    public ConfirmPanel2nd panel_2nd;
    public ConfirmPanel3rd panel_3rd;
    public GameObject cancelConfirmPhone;
}
