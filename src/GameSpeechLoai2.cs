using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets of a platform-11 (speaking, type 2) exercise. The three lists stay
/// index-aligned per answer.
/// </summary>
public class GameSpeechLoai2
{
    public string pathVideo;
    public Texture2D BgGameSpeech;
    public Sprite[] itemGameSpeech;
    public AudioClip[] audioQuesGameSpeech;
    public List<int> idCauHoi = new List<int>();
    public List<List<string>> listStringDapAnGameSpeech = new List<List<string>>();
    public List<int> listTimeOut = new List<int>();
}
