/// <summary>
/// url is the theme folder under persistentDataPath, starting and ending with "/".
/// </summary>
public class ThemeInfo
{
    public string url;
}
