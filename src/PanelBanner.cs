using UnityEngine;

/// <summary>
/// The banner SplashController shows after a saved sign-in is confirmed; Home opens once its close
/// button (wired to Close) is tapped.
/// </summary>
public class PanelBanner : MonoBehaviour
{
    public void Close()
    {
        SplashController.isDoneBanner = true;
        Destroy(gameObject);
    }
}
