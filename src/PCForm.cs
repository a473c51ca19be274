/*
 * References to the login, activation-code, confirm-info and forgot-password panels
 * PCRegisterLogin switches.
 */
using UnityEngine;

public class PCForm : MonoBehaviour
{
    public PCLoginForm login;
    public PCActiveCodeForm activeCode;
    public PCConfirmUserInfo confirmInfo;
    public GameObject forgotPass;
}
