/// <summary>
/// Flags the splash flow shares with the language picker.
/// </summary>
public static class SplashSceneVariables
{
    public static bool isSetLanguage;
    public static bool loadedTimes;
}
