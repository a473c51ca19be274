/// <summary>
/// Config keys (such as API_LESSON_LIMIT_NEW, LEVEL_LOCK_LESSON) and the optional theme.
/// </summary>
public class ConfigData
{
    public ConfigItem[] configs = new ConfigItem[0];
    public ThemeInfo themes;
}
