/// <summary>
/// The server's plain reply; resultCode 1 means success.
/// </summary>
public class ResponseMessage
{
    public int resultCode;
    public string message;
}
