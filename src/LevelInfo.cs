using System.Collections.Generic;

/// <summary>
/// Progress in one level: part scores keyed by part id as text, finished lessons, and the four
/// skill scores out of 100.
/// </summary>
public class LevelInfo
{
    public Dictionary<string, float> partPoints = new Dictionary<string, float>();
    public List<int> lessonFinished = new List<int>();
    public float listen;
    public float speak;
    public float read;
    public float write;
}
