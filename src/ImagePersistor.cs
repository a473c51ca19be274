/*
 * Static helpers that turn image bytes from disk or a web request into sprites with a centred
 * pivot. They also copy textures through the GPU and write textures or image files to disk,
 * creating any missing folders first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ExtentionMethod;
using UnityEngine;
using UnityEngine.Networking;

public class ImagePersistor
{
	public static Sprite GetSpriteFromLocal(string url)
	{
		//Insert pathToFile to the function to lead in the image
		if (File.Exists(url))
		{
			byte[] bytes = File.ReadAllBytes(url);
			// The 1x1 size is only a placeholder: LoadImage resizes the texture to the decoded
			// image, so the sprite rect covers the whole picture.
			Texture2D texture = new Texture2D(1, 1);
			texture.LoadImage(bytes);
			return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one / 2);
		}
		else
		{
			// A missing file falls back to a sprite loaded from Resources by name, which is null
			// if no such resource exists.
			return Resources.Load<Sprite>("AvatarDefault");
		}
	}

	public static bool CopyImage(string srcPath, string destPath)
	{
		if (!File.Exists(srcPath))
		{
			return false;
		}
		// File.Copy does not create folders, so the destination directory is made first; passing
		// true lets an existing file be overwritten.
		Directory.CreateDirectory(Path.GetDirectoryName(destPath));
		File.Copy(srcPath, destPath, true);
		return true;
	}

	public static IEnumerator GetImageFromURL(string url, Action<Sprite> callback)
	{
		UnityWebRequest uwr = new UnityWebRequest(url);
		DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
		uwr.downloadHandler = texD;
		yield return uwr.SendWebRequest();
		// The callback runs only on success, so on a network or HTTP error the caller is never
		// called back.
		if (!(uwr.isNetworkError || uwr.isHttpError))
		{
			Texture2D texture = texD.texture;
			Sprite s = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one / 2);
			callback(s);
		}
		uwr.Dispose();
	}

	public static Texture2D DuplicateTexture(Texture2D tex)
	{
		// Blitting into a temporary render target and reading it back with ReadPixels fills a new
		// texture on the CPU side. The previously active target is restored and the temporary one
		// released, so other rendering is left as it was.
		RenderTexture rt = RenderTexture.GetTemporary(tex.width, tex.height, 0, RenderTextureFormat.Default,
			RenderTextureReadWrite.Linear);
		Graphics.Blit(tex, rt);
		var previous = RenderTexture.active;
		RenderTexture.active = rt;
		var textureResult = new Texture2D(tex.width, tex.height);
		textureResult.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		textureResult.Apply();
		RenderTexture.active = previous;
		RenderTexture.ReleaseTemporary(rt);
		return textureResult;
	}

	public static Sprite SpriteFromTexture(Texture2D tex2D)
	{
		return Sprite.Create(tex2D, new Rect(0f, 0f, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
	}

	public static void SaveTextureToFile(Texture2D tex2D, string path)
	{
		tex2D.Apply();

		var bytes = tex2D.EncodeToPNG();
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// FileMode.Create truncates any file already at path.
		using (var stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(bytes);
		}
	}
}
