/// <summary>
/// One notice. time is a date the server writes as text (ISO 8601); type compares with
/// Template_Manager.TypeAction.
/// </summary>
public class NotifyData
{
    public string _id;
    public string image;
    public string name;
    public string time;
    public int type;
    public string url;
}
