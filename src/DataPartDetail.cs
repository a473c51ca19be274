using System.Collections.Generic;

/// <summary>
/// The game list of one lesson part.
/// </summary>
public class DataPartDetail
{
    public List<Games> games = new List<Games>();
}
