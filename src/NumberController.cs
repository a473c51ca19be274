using UnityEngine;

/// <summary>
/// Platform-6 activity; gameId is the exercise it plays.
/// </summary>
public class NumberController : MonoBehaviour
{
    public int gameId;
}
