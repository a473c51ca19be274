/*
 * A behaviour for exercising server uploads and small engine calls. UploadPNG reads an image from
 * the data folder, re-encodes it as PNG and posts it in a multipart form with fixed ids. GetJson
 * loads a point record from a JSON file into jsonToApi, which UpPointToServer then sends as
 * headers through ApiUpPoint. Both requests report through a callback with a success flag and the
 * server message, and Start runs only the week date calculation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class UploadZip : MonoBehaviour
{
    /// <summary>
    /// Sent as the token field or header by both upload coroutines.
    /// </summary>
    string token = "YOUR_TEST_TOKEN";

    string screenShotURL = "https://kid.example/api/upmp3body";
    /// <summary>
    /// Stays empty until GetJson runs; calling UpPointToServer first sends an empty steps header.
    /// </summary>
    string jsonToApi = "";

    private void Start()
    {
        TestAddNumber();
    }

    public Sprite GetImageFromLocal(string url)
    {
        //Insert pathToFile to the function to lead in the image

        byte[] bytes = File.ReadAllBytes(url);
        // LoadImage replaces the 140x140 size with the decoded image's size. Unlike
        // ImagePersistor's loader, File.ReadAllBytes throws if the file is missing.
        Texture2D texture = new Texture2D(140, 140);
        texture.LoadImage(bytes);
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    IEnumerator UploadPNG(Action<bool, string> callback)
    {
        // Waits until rendering for the frame has finished before reading and encoding.
        yield return new WaitForEndOfFrame();

        int width = 272;
        int height = 242;

        string path = string.Format("{0}/{1}", Application.persistentDataPath, "lion.png");
        byte[] bytes = File.ReadAllBytes(path);


        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.LoadImage(bytes);
        texture.Apply();

        byte[] bytesPNG = texture.EncodeToPNG();
        // The PNG bytes are already held in bytesPNG, so the texture can be destroyed before the
        // upload.
        Destroy(texture);

        WWWForm form = new WWWForm();
        form.AddField("profileid", "33");
        form.AddField("token", token);

        form.AddField("levelid", "24");
        form.AddField("unitid", "88");
        form.AddField("lessonid", "215");
        form.AddField("partid", "402");
        form.AddField("stepid", "2");
        form.AddField("roundid", "3");

        form.AddField("content", "lion");
        // The PNG is sent under the form field named "mp3File" with an image/png content type.
        form.AddBinaryData("mp3File", bytesPNG, "lion.png", "image/png");

        using (UnityWebRequest www = UnityWebRequest.Post(screenShotURL, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage res = new ResponseMessage();
                res = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                // Only resultCode 1 counts as success; either way the server's message goes to the
                // callback.
                if (res.resultCode == 1)
                {
                    callback(true, res.message);
                }
                else
                {
                    callback(false, res.message);
                }
            }
        }
    }


    public void GetJson()
    {
        string path = Application.persistentDataPath + "/test_up.json";
        string contents = File.ReadAllText(path);

        UpPoint myObject = JsonConvert.DeserializeObject<UpPoint>(contents);
        Debug.Log(myObject);

        jsonToApi = JsonConvert.SerializeObject(myObject);

    }

    public void UpPointToServer()
    {
        // The ids and the point value 80 are fixed; the result is logged by Show.
        StartCoroutine(ApiUpPoint("33", token, "24", "88", "215", "402", "80", jsonToApi, Show));
    }


    IEnumerator ApiUpPoint(string profileid, string token, string levelid, string unitid, string lessonid, string partid, string point, string json, Action<bool, string> callback)
    {
        // The form stays empty: every value, including the serialized UpPoint JSON in steps,
        // travels as a request header.
        WWWForm form = new WWWForm();


        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);

            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);

            www.SetRequestHeader("point", point);
            www.SetRequestHeader("steps", json);

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage res = new ResponseMessage();
                res = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (res.resultCode == 1)
                {
                    callback(true, res.message);
                }
                else
                {
                    callback(false, res.message);
                }
            }
        }
    }



    private void Show(bool check, string mess)
    {
        if (check)
        {
            Debug.Log("mess: " + mess);
        }
        else
        {
            Debug.Log("mess: " + mess);
        }
    }



    private void TestAddNumber()
    {


        DateTime startWeekDateTime;
        // DayOfWeek counts Sunday as 0, so the offset gives the coming Monday, or today if it is
        // Monday. Wednesday (3) gives (-3+8)%7 = 5 days, Sunday (0) gives 1, and Monday (1) gives
        // 0.
        startWeekDateTime = DateTime.Today.AddDays((-(int)DateTime.Today.DayOfWeek + 1 + 7) % 7);
        Debug.Log(startWeekDateTime);

        // Keeps the date and sets the time to 20:00:00.
        startWeekDateTime = new DateTime(startWeekDateTime.Year, startWeekDateTime.Month, startWeekDateTime.Day, 20, 0, 0);
        Debug.Log(startWeekDateTime);

    }

    private void Test()
    {

        // UnloadUnusedAssets runs asynchronously, and the completed handler logs once it has
        // finished.
        Resources.UnloadUnusedAssets().completed += (_) =>
        {
            Debug.Log("Unload unused assets done!");
        };


    }

    private void UnLoadResourcesDone(AsyncOperation asyncOperation)
    {
        Debug.Log("Unload unused assets done!");
    }

    IEnumerator DownloadDemo()
    {
        string path = "http://dl3.webmfiles.org/big-buck-bunny_trailer.webm";
        // The save path is persistentDataPath/Videos/MyVideo.webm. The folder is created first
        // because the file download handler writes straight to that path.
        string vidSavePath = Path.Combine(Application.persistentDataPath, "Videos");
        vidSavePath = Path.Combine(vidSavePath, "MyVideo.webm");

        //Checks if directory does not exists
        if (!Directory.Exists(Path.GetDirectoryName(vidSavePath)))
        {
            //Creates the directtory
            Directory.CreateDirectory(Path.GetDirectoryName(vidSavePath));
        }

        //Create a new UnityWebRequest with a GET method
        UnityWebRequest uwr = new UnityWebRequest(path);
        uwr.method = "GET";
        //Send the request to vidSavePath and removes the file if theres an error
        DownloadHandlerFile dHF = new DownloadHandlerFile(vidSavePath);
        dHF.removeFileOnAbort = true;
        uwr.downloadHandler = dHF;

        //Wait for the Download to complete
        yield return uwr.SendWebRequest();

        //If there is a error show it
        if (uwr.isNetworkError || uwr.isHttpError)
            Debug.Log(uwr.error);
        else
            //Show the save path and any errors
            Debug.Log("Download saved to: " + vidSavePath.Replace("/", "\\") + "\r\n" + uwr.error);

    }
}
