using UnityEngine;

/// <summary>
/// Platform-14 (flash card) activity; gameID is the exercise it plays.
/// </summary>
public class GameFlashCardManager : MonoBehaviour
{
    public int gameID;
}
