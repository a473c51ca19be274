using UnityEngine;

/// <summary>
/// Platform-15 (presentation) activity; gameID is the exercise it plays.
/// </summary>
public class GameThuyetTrinhManager : MonoBehaviour
{
    public int gameID;
}
