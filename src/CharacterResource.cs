using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One state of a character: animation status and action, scale, alpha in percent and an
/// optional target position.
/// </summary>
public class CharacterResource
{
    public string status;
    public string action;
    public float scale;
    public int map_action;
    public int alpha;
    public List<Vector3> targetPos = new List<Vector3>();
}
