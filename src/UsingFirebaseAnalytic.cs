/*
 * Keeps one object alive across scenes and turns each app event into a single named analytics
 * call. Its arguments go out as string, integer or double parameters. Other code can reach it
 * through the static instance once Awake has run.
 */
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// The app's analytics events, one method per event, sent to Firebase Analytics; the FB_ ones go
/// to Facebook's app events.
/// </summary>
public class UsingFirebaseAnalytic : MonoBehaviour
{
    public static UsingFirebaseAnalytic instance;

    /// <summary>
    /// Keeps the first copy. A copy from a later scene destroys its own object and returns before
    /// it can overwrite instance. DontDestroyOnLoad carries the kept copy through scene changes.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PartStart(string partCode)
    {
        FirebaseAnalytics.LogEvent("part_start", new Parameter("part_code", partCode));
    }

    /// <summary>
    /// seconds arrives as text, so it is logged as a string parameter, not a number.
    /// </summary>
    public void PartLoadDone(string partCode, string seconds)
    {
        FirebaseAnalytics.LogEvent("part_load_done", new Parameter("part_code", partCode), new Parameter("seconds", seconds));
    }

    public void OnboardingView(string step)
    {
        FirebaseAnalytics.LogEvent("onboarding_view", new Parameter("step", step));
    }

    public void IAP(string channel)
    {
        FirebaseAnalytics.LogEvent("iap", new Parameter("channel", channel));
    }

    public void COD(string channel)
    {
        FirebaseAnalytics.LogEvent("cod", new Parameter("channel", channel));
    }

    public void BeginCheckoutStep_1()
    {
        FirebaseAnalytics.LogEvent("begin_checkout_step_1");
    }

    /// <summary>
    /// lessonsDone is sent as an integer parameter and average as a double, so the parameter types
    /// follow the argument types.
    /// </summary>
    public void StatisticalShare(string level, int lessonsDone, double average)
    {
        FirebaseAnalytics.LogEvent("statistical_share", new Parameter("level", level), new Parameter("lessons_done", lessonsDone), new Parameter("average", average));
    }

    public void TrialAccountView()
    {
        FirebaseAnalytics.LogEvent("trial_account_view");
    }

    public void IAPFirstView()
    {
        FirebaseAnalytics.LogEvent("iap_first_view");
    }

    public void CreatAccountStep_2()
    {
        FirebaseAnalytics.LogEvent("create_account_step_2");
    }

    public void CompletedRegistration()
    {
        FirebaseAnalytics.LogEvent("completed_registration");
    }

    /// <summary>
    /// Goes through Facebook's SDK rather than Firebase, under Facebook's standard
    /// complete-registration event name.
    /// </summary>
    public void FB_CompletedRegistration()
    {
        FB.LogAppEvent("fb_mobile_complete_registration");
    }

    public void LoginSuccess(string method)
    {
        FirebaseAnalytics.LogEvent("login_success", new Parameter("method", method));
    }

    public void LoginAccountSuccess()
    {
        FirebaseAnalytics.LogEvent("login_account_success");
    }

    public void ForgetPassword()
    {
        FirebaseAnalytics.LogEvent("forget_password");
    }

    public void LoginPhone(string step)
    {
        FirebaseAnalytics.LogEvent("login_phone", new Parameter("step", step));
    }

    public void ActivedCode(string screen, string vipType)
    {
        FirebaseAnalytics.LogEvent("actived_code", new Parameter("screen", screen), new Parameter("vip_type", vipType));
    }

    /// <summary>
    /// Sends Facebook the same event name that ActivedCode sends Firebase, but without the screen
    /// and VIP type.
    /// </summary>
    public void FB_Actived()
    {
        FB.LogAppEvent("actived_code");
    }

    public void SkipRegistration(string step)
    {
        FirebaseAnalytics.LogEvent("skip_registration", new Parameter("step", step));
    }

    public void LoginScreenView()
    {
        FirebaseAnalytics.LogEvent("login_screen_view");
    }
}
