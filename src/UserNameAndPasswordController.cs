/*
 * Holds inspector references for the username-and-password login panel and a phone-number voucher
 * input; it contains no logic.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class UserNameAndPasswordController : MonoBehaviour
{
    public Button back;
    public Button login;
    public Button forgetPass;
    public TMP_InputField username;
    public TMP_InputField password;
    public TMP_Text errror;

    public GameObject panelVoucher_PhoneNumbers;

    //CÓ THỂ CHỈ DÁN HAY MUỐN GÕ
    public TMP_InputField inputPhone;
    public TMP_Text errorPhone;
}
