using UnityEngine;

/// <summary>
/// Speaking (platforms 8 and 11) activity; gameId is the exercise it plays.
/// </summary>
public class GameSpeechController : MonoBehaviour
{
    public int gameId;
    // true for platform 8 (type 1), false for platform 11.
    public bool ISpeakLoai1;
}
