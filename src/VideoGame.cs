using UnityEngine;

/// <summary>
/// Video (platforms 7 and 16) activity; gameId is the exercise it plays.
/// </summary>
public class VideoGame : MonoBehaviour
{
    public int gameId;
    // 1 for a video-only exercise (platform 7), 2 for karaoke (platform 16).
    public int typeVideo;
}
