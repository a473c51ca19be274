/*
 * A central table of server endpoint URLs and of local file paths under the app's persistent data
 * folder. Each endpoint string is built once, when the class is first used, by appending a route
 * to mainURL. The path helpers format persistentDataPath with a folder and a file name, plus a
 * fixed extension.
 */
using UnityEngine;

public class LocalPathUtils
{
	public static string domain = "https://static.example";
	
	/// <summary>
	/// Static fields are initialised in textual order, so mainURL must stay above every field that
	/// reads it. Because the endpoints are computed only once, assigning a new mainURL at run time
	/// does not change them.
	/// </summary>
	public static string mainURL = "https://api.example/api/";










	//game

	public static string API_JSON_GAME = string.Format("{0}{1}", mainURL, "exerciseinfo");
	
	/// <summary>
	/// The route names sit one level off from the field names: the level list reads "product",
	/// units read "level", parts read "lesson" and games read "part".
	/// </summary>
	public static string API_LIST_LEVEL = string.Format("{0}{1}", mainURL, "product");
	public static string API_LIST_UNIT = string.Format("{0}{1}", mainURL, "level");
	public static string API_LIST_PART = string.Format("{0}{1}", mainURL, "lesson");
	public static string API_LIST_GAME = string.Format("{0}{1}", mainURL, "part");



	//login
	public static string API_CREATE_NEW_USER = string.Format("{0}{1}", mainURL, "createNewUser");
	public static string API_UPDATE_USER_PHONE = string.Format("{0}{1}", mainURL, "updateUserPhone");
    
	public static string API_LOGIN_BY_USERNAME_PASSWORD = string.Format("{0}{1}", mainURL, "login");
	public static string API_LOGIN_BY_PHONE_NUMBERS = string.Format("{0}{1}", mainURL, "loginByPhone");
	public static string API_LOGIN_BY_ACTIVE_CODE = string.Format("{0}{1}", mainURL, "activeCode");

	//package
	public static string API_LIST_PACKAGE = string.Format("{0}{1}", mainURL, "package");
	public static string API_BUY_PACKAGE = string.Format("{0}{1}", mainURL, "orderPackage");

	//user profile
	public static string API_PROFILE_USER = string.Format("{0}{1}", mainURL, "profile/info");

	//up point
	public static string API_UP_POINT = string.Format("{0}{1}", mainURL, "uppoint");
	public static string API_UP_MP3_TEST = string.Format("{0}{1}", mainURL, "upmp3test");
    public static string API_UP_MP3 = string.Format("{0}{1}", mainURL, "upmp3");

    public static string API_CHECK_PHONE = string.Format("{0}{1}", mainURL, "checkPhone");
	public static string API_ACTIVE_CODE_UPDATE_INFO = string.Format("{0}{1}", mainURL, "activeCodeUpdateInfo");
	public static string API_VALIDATE_TOKEN = string.Format("{0}{1}", mainURL, "validateToken");
	public static string API_UPDATE_PROFILE_INFO = string.Format("{0}{1}", mainURL, "updateProfileInfo");
	 public static string API_UPDATE_USER_INFO = string.Format("{0}{1}", mainURL, "updateUserInfo");
    public static string API_LESSON_REPORT = string.Format("{0}{1}", mainURL, "lesson/report");
    public static string API_GET_CONFIG = string.Format("{0}{1}", mainURL, "getConfig");
    public static string API_ADD_NOTIFY_TOKEN = string.Format("{0}{1}", mainURL, "user/addfirebasetoken");
    public static string API_GET_ALL_NOTIFY = string.Format("{0}{1}", mainURL, "notify/getall");
    public static string API_TOTAL_NOTIFY_UNREAD = string.Format("{0}{1}", mainURL, "notify/totalunread");
    public static string API_MARK_READ_NOTIFY = string.Format("{0}{1}", mainURL, "notify/markRead");
    public static string API_SAVE_LOG_REPORT = string.Format("{0}{1}", mainURL, "saveLogReport");
    public static string API_GET_IMAGE_SHARE = string.Format("{0}{1}", mainURL, "lastweekProfile");


    //getOtp
    public static string API_GET_OTP = string.Format("{0}{1}", mainURL, "getOtp");
    public static string API_CHECK_OTP = string.Format("{0}{1}", mainURL, "checkOtp");
    /// <summary>
    /// This endpoint is a full address rather than a route under mainURL, so changing mainURL
    /// leaves it unchanged.
    /// </summary>
    public static string API_SOLLABEX_TH = string.Format("{0}", "https://service.example/service/offlineChannel/createAccount");


    public static string API_DYNAMICLINK_UP_POINT = string.Format("{0}{1}", mainURL, "dynamicUpPoint");
    public static string API_GET_LIST_DEVICE = string.Format("{0}{1}", mainURL, "getListDevice");
    public static string API_DELETE_DEVICE = string.Format("{0}{1}", mainURL, "deleteUserDevice");




    /// <summary>
    /// Unlike the other helpers, this result ends with a slash, so callers can append a bare name.
    /// </summary>
    public static string GetRootFolderPath()
    {
        return string.Format("{0}/", Application.persistentDataPath);
    }

    //common resources
    public static string GetSpritePathByName(string folderName, string name)
    {
        // For example, folder "Avatar" and name "cat" give persistentDataPath + "/Avatar/cat.png".
        // The extension is always added, so name must not carry one.
        return string.Format("{0}/{1}/{2}.png", Application.persistentDataPath, folderName, name);
    }

    //user
    public static string GetTempImagePathForProfile(string frofileId)
    {
        // Profile images sit directly in the data folder, named by id.
        return string.Format("{0}/{1}.png", Application.persistentDataPath, frofileId);
    }

    //video game
    public static string GetVideoInGame(string exerciseid)
    {
        return string.Format("{0}/VideoGame/{1}.mp4", Application.persistentDataPath, exerciseid);
    }

	//video game
	public static string GetVideoInGameTT(string exerciseid)
	{
		return string.Format("{0}/VideoGameTT/{1}.mp4", Application.persistentDataPath, exerciseid);
	}

	/// <summary>
	/// The general form of the two video helpers above, with the folder chosen by the caller.
	/// </summary>
	public static string GetVideoTrial(string folder,string exerciseid)
    {
        return string.Format("{0}/{1}/{2}.mp4", Application.persistentDataPath,folder, exerciseid);
    }

    //SpeechSentence
    public static string GetAudioGameSpeech(string folder, string fileName)
	{
		return string.Format("{0}/{1}/{2}.mp3", Application.persistentDataPath,folder, fileName);
	}

	//other func
	public static string GetURLString(string filePath)
	{
		// domain becomes part of the format string and no separator is added, so filePath must
		// begin with "/". For example, "/img/a.png" yields domain + "/img/a.png".
		return string.Format(domain + "{0}", filePath);
	}
}
