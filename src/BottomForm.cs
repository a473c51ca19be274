using UnityEngine;

/// <summary>
/// Level bar at the bottom of the recommended-level step.
/// </summary>
public class BottomForm : MonoBehaviour
{
    public void SetColorForLevel(int level)
    {
    }

    public void SetLineForLevel(int level)
    {
    }
}
