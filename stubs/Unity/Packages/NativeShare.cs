// Stand-in for the NativeShare package: the device's share sheet can't be reached, so Share() records and logs what it was given.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    /// <summary>The text of every Share() call, oldest first (host/test).</summary>
    public static readonly List<string> shared = new List<string>();

    string text;

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public void Share()
    {
        shared.Add(text);
        Debug.Log("NativeShare.Share: " + text);
    }
}
