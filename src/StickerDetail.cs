using UnityEngine;

/// <summary>
/// Sticker shown on a lesson of the roadmap; urlImg is its image.
/// </summary>
public class StickerDetail : MonoBehaviour
{
    public string urlImg;
}
