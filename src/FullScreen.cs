using UnityEngine;

/// <summary>
/// Turns the screen for the game scenes.
/// </summary>
public class FullScreen : MonoBehaviour
{
    public void ShowLandScapeLeft(bool autoRotation)
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }
}
