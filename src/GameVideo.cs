/// <summary>
/// A video exercise: the local path of its downloaded file.
/// </summary>
public class GameVideo
{
    public string pathVideoLocal;
}
