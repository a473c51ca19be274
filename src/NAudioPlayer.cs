/*
 * Reads the whole MP3 through NLayer's MpegFile into one growing float list. It then builds a
 * non-streamed AudioClip from that list with a single SetData call.
 */
using System.Collections.Generic;
using System.IO;
using NLayer;
using UnityEngine;

/// <summary>
/// Decodes MP3 bytes into an AudioClip (managed decoder, so it works on every platform).
/// </summary>
public static class NAudioPlayer
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        using (MpegFile mp3 = new MpegFile(new MemoryStream(data)))
        {
            List<float> samples = new List<float>();
            float[] buffer = new float[4096];
            int read;
            while ((read = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    samples.Add(buffer[i]);
                }
            }
            // ReadSamples yields interleaved samples, so the frame count is the total divided by
            // the channel count; for example, 88200 stereo samples give 44100 frames.
            AudioClip clip = AudioClip.Create("mp3", samples.Count / mp3.Channels, mp3.Channels, mp3.SampleRate, false);
            clip.SetData(samples.ToArray(), 0);
            return clip;
        }
    }
}
