using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The real reward sticker: shows the image at urlImg, the lesson's sticker URL.
/// </summary>
public class Sticker1 : MonoBehaviour
{
    public string urlImg;

    private void Start()
    {
        if (string.IsNullOrEmpty(urlImg))
        {
            return;
        }
        StartCoroutine(ImagePersistor.GetImageFromURL(urlImg, sprite => GetComponent<Image>().sprite = sprite));
    }
}
