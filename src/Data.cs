using System.Collections.Generic;

/// <summary>
/// One exercise's content as the server sends it. platform_code picks the loader by the part
/// before the first dot ("6.2" plays as 6); image and video are server-relative paths.
/// </summary>
public class Data
{
    public string platform_code;
    public string image;
    public string video;
    public List<Answer> answers = new List<Answer>();
    public List<Question> questions = new List<Question>();
    public List<AdditionalItems> selections = new List<AdditionalItems>();
    public List<CharacterItem> characters = new List<CharacterItem>();
}
