/*
 * Groups inspector references to the login-method components and a confirmation component; it
 * holds no logic of its own.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using Firebase.DynamicLinks;
using Firebase.Messaging;
using Firebase.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LoginForm : MonoBehaviour
{

    /// <summary>
    /// The numbered fields are typed as the username-and-password, phone-number and activation-code
    /// controllers.
    /// </summary>
    public UserNameAndPasswordController type_1;
    public PhoneNumbersController type_2;
    public ActiveCodeController type_3;
    public ConfirmInfomation confirm;
}
