using UnityEngine;

/// <summary>
/// Platform-13 activity; gameId is the exercise it plays.
/// </summary>
public class Game2NewController : MonoBehaviour
{
    public int gameId;
}
