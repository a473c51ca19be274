using System.Collections.Generic;

/// <summary>
/// The signed-in account as the server returns it: its main info, its child profiles and its
/// access tokens.
/// </summary>
public class UserInfo
{
    public MainInfo info;
    public List<UserProfile> users = new List<UserProfile>();
    public List<AccessToken> access_token = new List<AccessToken>();
}
