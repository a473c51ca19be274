using UnityEngine;

/// <summary>
/// The real reward sticker; urlImg is its image.
/// </summary>
public class Sticker1 : MonoBehaviour
{
    public string urlImg;
}
