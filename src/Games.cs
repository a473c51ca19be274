/// <summary>
/// One exercise of a part: its id and the platform (activity type) that plays it.
/// </summary>
public class Games
{
    public int id;
    public int platformId;
}
