using System.Collections.Generic;

/// <summary>
/// Score record of a part, keyed by exercise id as text.
/// </summary>
public class UpPoint
{
    public Dictionary<string, StepInfo> steps = new Dictionary<string, StepInfo>();
}
