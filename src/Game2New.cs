/*
 * Holds the loaded assets of a platform-13 exercise: a background, the question voices, and
 * per-item sprites, voices, positions, values, texts and map numbers. The character lists mirror
 * CharacterItem and CharacterResource, and the selection lists mirror AdditionalItems. Every
 * collection starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loaded assets of a platform-13 exercise. Arrays are sized by the loader; lists start empty.
/// </summary>
public class Game2New
{
    public string pathVideo;
    public Texture2D BG;
    public AudioClip[] voiceQues;
    /// <summary>
    /// One sprite array per item; the sizes of the arrays come from the loader.
    /// </summary>
    public List<Sprite[]> item = new List<Sprite[]>();
    public List<AudioClip[]> voiceItem = new List<AudioClip[]>();
    public List<List<Vector3>> localPosItem = new List<List<Vector3>>();
    public List<List<string>> valueItem = new List<List<string>>();
    public List<List<string>> textItem = new List<List<string>>();
    public List<List<int>> mapItem = new List<List<int>>();
    public List<int> idCharacter = new List<int>();
    public List<string> nameCharacter = new List<string>();
    public List<Vector3> localPosCharacter = new List<Vector3>();
    public List<List<string>> nameStatus = new List<List<string>>();
    public List<List<string>> nameAction = new List<List<string>>();
    public List<List<float>> scale = new List<List<float>>();
    public List<List<Vector3>> targetPos = new List<List<Vector3>>();
    public List<List<int>> mapCharacter = new List<List<int>>();
    /// <summary>
    /// Holds floats, while CharacterResource.alpha is an int percent.
    /// </summary>
    public List<List<float>> anpha = new List<List<float>>();
    public List<int> idSelection = new List<int>();
    public List<Sprite[]> imageSelection = new List<Sprite[]>();
    public List<List<Vector3>> localPosSelection = new List<List<Vector3>>();
    public List<int> listIndex = new List<int>();
}
