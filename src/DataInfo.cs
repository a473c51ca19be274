/// <summary>
/// Keys of the values kept in PlayerPrefs and FileBasedPrefs. The user and profile ids are ints
/// (-1 when none); the token and language are strings.
/// </summary>
public static class DataInfo
{
    public const string KEY_USER_ID = "KEY_USER_ID";
    public const string KEY_TOKEN = "KEY_TOKEN";
    public const string KEY_PROFILE_ID = "KEY_PROFILE_ID";
    public const string KEY_SET_LANGUAGE_DONE = "KEY_SET_LANGUAGE_DONE";
}
