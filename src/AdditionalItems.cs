using System.Collections.Generic;

/// <summary>
/// One selection group of an exercise.
/// </summary>
public class AdditionalItems
{
    public int id;
    public object index;
    public List<MappingInfo> resource = new List<MappingInfo>();
}
