/*
 * Holds the loaded assets of a platform-3 drag and drop exercise. There are sprites, audio,
 * positions, bool values and text for the answers, and sprites with positions for the VungChon
 * areas. Character data mirrors CharacterResource without the map numbers, and selection data
 * mirrors AdditionalItems.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets of a platform-3 (drag and drop) exercise. Arrays are sized by the loader.
/// </summary>
public class GameKeoTha
{
    public string pathVideo;
    public Texture2D BGGameKeoTha;
    public Sprite[] spriteGameKeoTha;
    public AudioClip[] audioAnswerGameKeoTha;
    public Sprite[] spriteVungChon;
    public AudioClip[] audioQuesGameKeoTha;
    public List<Vector3> localPosGameKeoTha = new List<Vector3>();
    /// <summary>
    /// One bool per answer; it is the only value list here.
    /// </summary>
    public List<bool> valueGameKeoTha = new List<bool>();
    public List<string> content = new List<string>();
    public List<Vector3> localPosVungChon = new List<Vector3>();
    public List<int> idCharacter = new List<int>();
    public List<string> nameCharacter = new List<string>();
    public List<Vector3> localPosCharacter = new List<Vector3>();
    public List<List<string>> nameStatus = new List<List<string>>();
    public List<List<string>> nameAction = new List<List<string>>();
    public List<List<float>> scale = new List<List<float>>();
    public List<List<Vector3>> targetPos = new List<List<Vector3>>();
    public List<List<float>> anpha = new List<List<float>>();
    public List<int> idSelection = new List<int>();
    public List<Sprite[]> imageSelection = new List<Sprite[]>();
    public List<List<Vector3>> localPosSelection = new List<List<Vector3>>();
    public List<int> listIndex = new List<int>();
}
