/// <summary>
/// One child profile of the account. Gender 0 is a girl, 1 a boy.
/// </summary>
public class UserProfile
{
    public string avatar;
    public string profile_name;
    public string birthday;
    public int gender;
}
