/// <summary>
/// Holds image_path, the location of an image offered for sharing.
/// </summary>
public class ShareImageData
{
    public string image_path;
}
