using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets of a platform-10 exercise. Arrays are sized by the loader.
/// </summary>
public class GameKeoThaNew
{
    public string pathVideo;
    public Texture2D BG;
    public AudioClip[] voiceQues;
    public Sprite[] spriteQues;
    public Vector3[] localPosQues;
    public List<Vector3[]> localPosItem = new List<Vector3[]>();
    public List<string[]> textItem = new List<string[]>();
    public List<Sprite[]> spriteItem = new List<Sprite[]>();
}
