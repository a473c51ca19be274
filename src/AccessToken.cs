/// <summary>
/// Wraps a single token string, the only member of this type.
/// </summary>
public class AccessToken
{
    public string token;
}
