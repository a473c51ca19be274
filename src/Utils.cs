using System;

/// <summary>
/// Time helper used to measure downloads.
/// </summary>
public class Utils
{
    public static Utils instance = new Utils();

    // Milliseconds since 1970-01-01 UTC.
    public long UnixTimeNow()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
