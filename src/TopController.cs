/*
 * Drives a step header: an image fill shows progress, and the second task marker switches between
 * two fixed hex colors through ColorChange.ToColor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class TopController : MonoBehaviour
{
    public ProceduralImage task1;
    public ProceduralImage task2;
    public Image progress;

    public Button back;
    public Button notNow;

    public void SetProgressValue(float value)
    {
        // An image fill amount runs from 0 to 1, and Unity clamps values outside that range.
        progress.fillAmount = value;
    }

    public void SetTask2Color()
    {
        task2.color = ColorChange.ToColor("FFFFFF");
    }

    public void SetDefaultTask2Color()
    {
        task2.color = ColorChange.ToColor("00A0D4");
    }
}
