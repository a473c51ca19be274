/*
 * Holds the loaded assets of a platform-6 writing exercise: a background, item sprites, question
 * and answer audio, answer texts, and character lists that mirror CharacterItem and
 * CharacterResource.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets of a platform-6 (writing) exercise. Arrays are sized by the loader.
/// </summary>
public class GameVietChu
{
    public string pathVideo;
    public Texture2D BGGameVietChu;
    public Sprite[] itemGameVietChu;
    public AudioClip[] audioQuestGameVietChu;
    public AudioClip[] audioAnswerGameVietChu;
    public string[] textAns;
    public List<int> idCharacter = new List<int>();
    public List<string> nameCharacter = new List<string>();
    public List<Vector3> localPosCharacter = new List<Vector3>();
    public List<List<string>> nameStatus = new List<List<string>>();
    public List<List<string>> nameAction = new List<List<string>>();
    public List<List<float>> scale = new List<List<float>>();
    public List<List<Vector3>> targetPos = new List<List<Vector3>>();
}
