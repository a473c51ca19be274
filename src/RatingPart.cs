using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Template_Manager;

/// <summary>
/// Slides this panel vertically to the target's local Y once, when the object first starts.
/// </summary>
public class RatingPart : MonoBehaviour
{
    public Transform toObject;
    public float duration;
    public float delay;
    // Start is called before the first frame update
    void Start()
    {
        // Only Y is animated; X and Z stay put. The tween waits delay seconds, then runs for
        // duration seconds.
        transform.DOLocalMoveY(toObject.localPosition.y, duration).SetDelay(delay);
    }
}
