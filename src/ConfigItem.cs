/// <summary>
/// One config entry: a key string and its text value.
/// </summary>
public class ConfigItem
{
    public string key;
    public string value;
}
