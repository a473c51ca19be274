using System.Collections.Generic;

/// <summary>
/// Score of one exercise, with its per-round results.
/// </summary>
public class StepInfo
{
    public int point;
    public Dictionary<string, InfoPerRound> result = new Dictionary<string, InfoPerRound>();
}
