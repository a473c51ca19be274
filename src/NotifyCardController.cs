/*
 * One notification card. Initialize fills the text at once and starts downloading the icon from a
 * URL. The sprite is assigned only when the download finishes. OnBtnClicked runs the click action
 * passed to Initialize.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI.ProceduralImage;

public class NotifyCardController : MonoBehaviour
{
    [HideInInspector] public string idNotify;
    public ProceduralImage icon;
    public TMP_Text contentText, timeCountText;

    private System.Action ShowURLButtonAction = null;
    public void Initialize(string _id, string avatarPath, string content, string timeCount, System.Action showURL = null)
    {
        // The download runs as a coroutine on this card, so the texts below are set before the
        // icon arrives.
        StartCoroutine(GetImageFromURL(avatarPath, (res) =>
        {
            icon.sprite = res;
        }));
        this.idNotify = _id;
        this.contentText.text = content;
        this.timeCountText.text = timeCount;
        // Passing null keeps any earlier action rather than clearing it.
        if(showURL != null)
        {
            ShowURLButtonAction = showURL;
        }
    }

    public void OnBtnClicked()
    {
        ShowURLButtonAction?.Invoke();
    }

    private IEnumerator GetImageFromURL(string url, System.Action<Sprite> callback)
    {
        var uwr = new UnityWebRequest(url);
        var texD = new DownloadHandlerTexture(true);
        uwr.downloadHandler = texD;
        yield return uwr.SendWebRequest();
        // On a network or HTTP error the callback is never called and the icon keeps its current
        // sprite.
        if (!(uwr.isNetworkError || uwr.isHttpError))
        {
            Texture2D tex = texD.texture;
            // The sprite covers the whole texture with its pivot at the centre.
            Sprite tempSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.one / 2);
            callback?.Invoke(tempSprite);
        }
        uwr.Dispose();
    }
}
