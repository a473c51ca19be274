/*
 * Groups references to five form components for access through one object.
 */
using UnityEngine;

public class RegisterLoginForm : MonoBehaviour
{
    public ProfileForm profile;
    public ShowLevelForm recommend;
    public LoginForm login;
    public OnBoardingForm onBoarding;
    public SelectPackageForm package;
}
