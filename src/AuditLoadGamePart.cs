/// <summary>
/// Set when a part is reloaded or learned again, so its load time is not logged as a first load.
/// </summary>
public static class AuditLoadGamePart
{
    public static bool reloadOrLearnAgain;
}
