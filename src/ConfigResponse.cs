/// <summary>
/// Reply of the config request; data is null when the server sent none.
/// </summary>
public class ConfigResponse
{
    public ConfigData data;
}
