using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level bar at the bottom of the recommended-level step: one mark per level, joined by lines.
/// </summary>
public class BottomForm : MonoBehaviour
{
    public Image[] levels;
    // lines[i] joins levels[i] and levels[i + 1].
    public Image[] lines;

    // The given level's mark takes the app's blue; the others stay white.
    public void SetColorForLevel(int level)
    {
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].color = ColorChange.ToColor(i == level ? "00A0D4" : "FFFFFF");
        }
    }

    // The bar is filled from the first mark up to the given level.
    public void SetLineForLevel(int level)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].fillAmount = i < level ? 1f : 0f;
        }
    }
}
