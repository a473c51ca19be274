using UnityEngine;

/// <summary>
/// Platform-3 (drag and drop) activity; gameId is the exercise it plays.
/// </summary>
public class GameKeoThaController : MonoBehaviour
{
    public int gameId;
}
