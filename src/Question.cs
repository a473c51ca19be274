using UnityEngine;

/// <summary>
/// One question of an exercise: its voice, image, video (presentation type only) and drop-zone
/// position.
/// </summary>
public class Question
{
    public int id;
    public string voice;
    public string image;
    public string video;
    public Vector3 localPos;
}
