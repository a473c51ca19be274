/*
 * Login panel widgets. It returns the typed username and password with whitespace trimmed from
 * both ends, so leading or trailing spaces in a password are dropped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PCLoginForm : MonoBehaviour
{
    public TMP_InputField _inputUsername;
    public TMP_InputField _inputPassword;
    public Button _btnLogin;
    public Button _btnForgotPassword;
    public Button _btnActiveCode;
    public GameObject _errorObj;

    public string GetUserName()
    {
        return _inputUsername.text.Trim();
    }

    public string GetPassword()
    {
        return _inputPassword.text.Trim();
    }
}
