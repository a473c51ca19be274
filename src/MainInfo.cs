/// <summary>
/// Account fields of UserInfo, named as in the server's JSON.
/// </summary>
public class MainInfo
{
    public int id;
    public int days_vip;
    public string full_name;
    public string phone;
    public string address;
    public string email;
    public string username;
    public string password;
    public int phone_validated;
    public string voucher_id;
    // is_voucher and active_state hold numbers as text; the sign-in code parses them.
    public string is_voucher;
    public string active_code;
    public string active_state;
    public string attach_phone;
}
