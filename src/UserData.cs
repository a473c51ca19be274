/// <summary>
/// Editable copy of the account fields shown in the settings.
/// </summary>
public class UserData
{
    public string fullName;
    public string phone;
    public string address;
    public string email;
    public string userName;
    public string password;
}
