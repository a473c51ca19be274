using System.IO;
using UnityEngine.Networking;

/// <summary>
/// Streams a download straight into a file through the preallocated buffer. key is the cache
/// name the loaders look up in HomeManager.keyLoadVideo.
/// </summary>
public class ToFileDownloadHandler : DownloadHandlerScript
{
    private FileStream fileStream;
    private string filePath;

    public ToFileDownloadHandler(byte[] buffer, string filePath, string key, bool flag, bool isVideoInGame) : base(buffer)
    {
        this.filePath = filePath;
        // Truncates, so a retry writes over what an earlier attempt left.
        fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        fileStream.Write(data, 0, dataLength);
        return true;
    }

    protected override void CompleteContent()
    {
        fileStream.Close();
    }

    /// <summary>
    /// Closes the file and removes what was written. Touches managed state only, since callers
    /// run it after Dispose.
    /// </summary>
    public void Cancel()
    {
        fileStream.Close();
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }
}
