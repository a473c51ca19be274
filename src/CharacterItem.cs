using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One animated character of an exercise; code names it ("girl", "owl", ...).
/// </summary>
public class CharacterItem
{
    public int id;
    public string code;
    public List<Vector3> localPos = new List<Vector3>();
    public object index;
    public List<CharacterResource> resource = new List<CharacterResource>();
}
