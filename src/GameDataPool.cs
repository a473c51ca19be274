/*
 * Plain data holders: one static map from string keys to ResourceGame bundles, each grouping
 * sprite, audio and video entry lists by string key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class GameDataPool
{
    /// <summary>
    /// Not initialized here, so it stays null until assigned; all readers share that one instance.
    /// </summary>
    public static Dictionary<String, ResourceGame> resources { get; set; }
}

public class ResourceGame
{
    public Dictionary<string, List<Sprite_Details>> allSprite { get; set; }

    public Dictionary<string, List<Audio_Details>> allAudio { get; set; }

    public Dictionary<string, List<Video_Details>> allVideo { get; set; }
}

public class Sprite_Details
{
    public string resourceName { get; set; }

    public Sprite sprite { get; set; }

    public bool isDownloadDone { get; set; }
}

public class Audio_Details
{
    public string resourceName { get; set; }

    public AudioClip audio { get; set; }

    public string url_Audio { get; set; }
    public bool isDownloadDone { get; set; }
}

public class Video_Details
{
    /// <summary>
    /// Video entries store only a URL and a flag, with no loaded clip, unlike sprite and audio
    /// entries.
    /// </summary>
    public string resourceName { get; set; }
    public string url_Video { get; set; }
    public bool isDownloadDone { get; set; }
}
