using System.Collections.Generic;

/// <summary>
/// One answer of an exercise. index is the start index, a number or text holding one, or null.
/// </summary>
public class Answer
{
    public int? id;
    public object index;
    public List<Node> resource = new List<Node>();
}
