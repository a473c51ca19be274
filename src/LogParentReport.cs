/// <summary>
/// Holds the kinds of parent-report log entries.
/// </summary>
public class LogParentReport
{
    public enum LogType
    {
    }
}
