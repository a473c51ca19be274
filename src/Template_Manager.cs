/// <summary>
/// Holds the notice action types; a notice's type is compared with these as an int.
/// </summary>
public class Template_Manager
{
    public enum TypeAction
    {
        link = 1
    }
}
