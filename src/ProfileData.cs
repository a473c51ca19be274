using System.Collections.Generic;

/// <summary>
/// Learning progress keyed by level id as text, and last week's figures.
/// </summary>
public class ProfileData
{
    public Dictionary<string, LevelInfo> levelInfos = new Dictionary<string, LevelInfo>();
    public LastWeekStatistical lastweekStatistical = new LastWeekStatistical();
}
