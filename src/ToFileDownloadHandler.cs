using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Streams a download straight into a file through the preallocated buffer. key is the cache
/// name the loaders look up in HomeManager.keyLoadVideo. When the file is complete it is counted
/// on the loader that started it (the Game scene's LoadSingleGame, else PrepareSource), marked
/// true in keyLoadVideo, and for the trial videos 516-519 flagged in PlayerPrefs "Video"+id.
/// </summary>
public class ToFileDownloadHandler : DownloadHandlerScript
{
    private FileStream fileStream;
    private string filePath;
    private string key;
    // The loader that started the download; the other stays null.
    private LoadSingleGame game;
    private PrepareSource source;
    private long timeStart;
    private bool recorded;

    public ToFileDownloadHandler(byte[] buffer, string filePath, string key, bool flag, bool isVideoInGame) : base(buffer)
    {
        this.filePath = filePath;
        this.key = key;
        if (LoadSingleGame.instance != null)
        {
            game = LoadSingleGame.instance;
        }
        else
        {
            source = PrepareSource.instance;
        }
        timeStart = Utils.instance.UnixTimeNow();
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
        Record(true);
        // Plain reference tests: the loader's scene may have closed while the file came in.
        if ((object)game != null)
        {
            game.ShowDebugLoadVideo(filePath);
        }
        else
        {
            source.ShowDebugLoadVideo(filePath, Utils.instance.UnixTimeNow() - timeStart);
        }
    }

    /// <summary>
    /// Closes the file and removes what was written. Touches managed state only, since callers
    /// run it after Dispose. An error page also arrives complete, and every failure path cancels
    /// before retrying, so what completion recorded is taken back.
    /// </summary>
    public void Cancel()
    {
        fileStream.Close();
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        if (recorded)
        {
            Record(false);
        }
    }

    private void Record(bool done)
    {
        recorded = done;
        if ((object)game != null)
        {
            game.fileLoaded += done ? 1 : -1;
        }
        else
        {
            source.fileLoaded += done ? 1 : -1;
        }
        HomeManager.instance.keyLoadVideo[key] = done;
        if (key == "516" || key == "517" || key == "518" || key == "519")
        {
            PlayerPrefs.SetInt("Video" + key, done ? 1 : 0);
        }
    }
}
