using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One resource of an answer: its image, voice and text, whether it is a correct choice, and
/// where it sits. timeout is seconds as a number or text, or null.
/// </summary>
public class Node
{
    public string file_path;
    public string voice_path;
    public bool value;
    public string text;
    public List<Vector3> localPos = new List<Vector3>();
    public int map_action;
    public object timeout;
}
