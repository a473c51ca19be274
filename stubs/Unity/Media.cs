// Stand-in for UnityEngine's media (textures, sprites, audio, video, render textures): plain state and pixel buffers, nothing drawn or heard.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public enum RenderTextureFormat
    {
        Default = 7,
    }

    public enum RenderTextureReadWrite
    {
        Linear = 1,
    }

    /// <summary>Size and an RGBA pixel buffer, row 0 at the bottom as in Unity.</summary>
    public class Texture : Object
    {
        byte[] rgba;

        public int width { get; private set; }
        public int height { get; private set; }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            rgba = null;
        }

        internal byte[] Pixels() => rgba ??= new byte[width * height * 4];

        internal void Discard() => rgba = null;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        /// <summary>
        /// The format and mipChain arguments are ignored: the buffer is always four bytes per
        /// pixel, unlike Unity, which stores the pixels in the requested format and can build
        /// mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>Copies a block of the active render texture; with none active (the screen) nothing is read.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null) return;
            byte[] src = from.Pixels(), dst = Pixels();
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= from.width || sy >= from.height || dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    Array.Copy(src, (sy * from.width + sx) * 4, dst, (dy * width + dx) * 4, 4);
                }
            }
        }

        /// <summary>
        /// An empty body in this stub, unlike Unity, where Apply uploads the changed pixels to the
        /// graphics card.
        /// </summary>
        public void Apply()
        {
        }
    }

    public static class ImageConversion
    {
        /// <summary>Takes the size from PNG or JPEG data (the pixels stay blank); false when the data is neither.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
            tex.Resize(w, h);
            return true;
        }

        static int BigEndian(byte[] d, int i, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++) v = (v << 8) | d[i + k];
            return v;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = BigEndian(d, 16, 4);
                h = BigEndian(d, 20, 4);
                return true;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return false;
                byte marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8)) { i += 2; continue; }
                // Start of frame: every 0xC0-0xCF marker but DHT (C4), JPG (C8) and DAC (CC).
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = BigEndian(d, i + 5, 2);
                    w = BigEndian(d, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(d, i + 2, 2);
            }
            return false;
        }

        /// <summary>An 8-bit RGBA PNG of the pixel buffer, top row first.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            byte[] pixels = tex.Pixels();
            var raw = new byte[(w * 4 + 1) * h];
            for (int y = 0; y < h; y++)
                Array.Copy(pixels, (h - 1 - y) * w * 4, raw, y * (w * 4 + 1) + 1, w * 4);
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)w);
            WriteBigEndian(header, 4, (uint)h);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", compressed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBigEndian(byte[] d, int i, uint v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int k = 0; k < 4; k++) chunk[4 + k] = (byte)type[k];
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteBigEndian(chunk, data.Length + 8, ~crc);
            png.Write(chunk, 0, chunk.Length);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            Resize(width, height);
        }

        /// <summary>
        /// Each call makes a new texture and ignores format and readWrite, unlike Unity, which
        /// hands out textures from a pool it reuses.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            temp.Discard();
        }

        public void DiscardContents() => Discard();

        public void Release() => Discard();
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, scaled by nearest pixel.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            byte[] from = source.Pixels(), to = dest.Pixels();
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    Array.Copy(from, (y * source.height / dest.height * source.width + x * source.width / dest.width) * 4, to, (y * dest.width + x) * 4, 4);
        }
    }

    public sealed class GL
    {
        /// <summary>Fills the active render texture with the colour; depth is not kept.</summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (!clearColor || RenderTexture.active == null) return;
            Color32 c = backgroundColor;
            byte[] p = RenderTexture.active.Pixels();
            for (int i = 0; i < p.Length; i += 4)
            {
                p[i] = c.r;
                p[i + 1] = c.g;
                p[i + 2] = c.b;
                p[i + 3] = c.a;
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        Sprite()
        {
        }

        /// <summary>
        /// Only the rect is kept: the texture, pivot and pixels per unit are dropped, unlike Unity,
        /// whose sprite refers to its texture and keeps its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }

    /// <summary>Samples held as floats, interleaved by channel.</summary>
    public sealed class AudioClip : Object
    {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(data, 0, this.data, start, Math.Min(data.Length, this.data.Length - start));
            return true;
        }
    }

    /// <summary>Play state only: a clip plays for its length in the player's unscaled time, unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float endsAt, remaining;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => playing && (loop || Time.unscaledTime < endsAt);

        public void Play()
        {
            playing = clip != null;
            paused = false;
            endsAt = Time.unscaledTime + (clip != null ? clip.length : 0f);
        }

        public void Stop()
        {
            playing = paused = false;
        }

        public void Pause()
        {
            if (!playing) return;
            remaining = endsAt - Time.unscaledTime;
            playing = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            endsAt = Time.unscaledTime + remaining;
            playing = true;
            paused = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public static class Caching
    {
        /// <summary>No asset bundle is ever cached here, so there is nothing to clear.</summary>
        public static bool ClearCache() => true;
    }
}

namespace UnityEngine.Video
{
    /// <summary>Play state only; no frame is decoded.</summary>
    public sealed class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;
    }
}
