/*
 * Holds the loaded assets of a platform-8 speaking exercise. It keeps question ids, item
 * positions, expected answer strings and time-outs, plus character lists that mirror CharacterItem
 * and CharacterResource.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets of a platform-8 (speaking) exercise. Arrays are sized by the loader.
/// </summary>
public class GameSpeech
{
    public string pathVideo;
    public Texture2D BgGameSpeech;
    public Sprite[] itemGameSpeech;
    public AudioClip[] audioQuesGameSpeech;
    public List<int> idCauHoi = new List<int>();
    public List<Vector3> localPosItem = new List<Vector3>();
    /// <summary>
    /// One string per answer, where GameSpeechLoai2 keeps a list per answer.
    /// </summary>
    public List<string> listStringDapAnGameSpeech = new List<string>();
    public List<int> listTimeOut = new List<int>();
    public List<int> idCharacter = new List<int>();
    public List<string> nameCharacter = new List<string>();
    public List<Vector3> localPosCharacter = new List<Vector3>();
    public List<List<string>> nameStatus = new List<List<string>>();
    public List<List<string>> nameAction = new List<List<string>>();
    public List<List<float>> scale = new List<List<float>>();
    public List<List<Vector3>> targetPos = new List<List<Vector3>>();
}
