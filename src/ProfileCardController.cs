/*
 * Fills in a profile card. Initialize starts an asynchronous avatar download, sets the name, shows
 * the age label only when an age is given, and stores an optional edit callback for
 * OnEditButtonClicked. The avatar sprite arrives after Initialize returns, through a coroutine on
 * this component.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ProfileCardController : MonoBehaviour
{
    public Image avatarImage;
    public TMP_Text nameText;
    public TMP_Text ageText;

    /// <summary>
    /// Passing a null callback to Initialize leaves any earlier callback in place rather than
    /// clearing it.
    /// </summary>
    private System.Action EditProfile;

    public void Initialize(string avatarPath, string name, string age = null, System.Action editProfile = null)
    {
        // The sprite is assigned only on a successful download. On a network or HTTP error the
        // image keeps its current sprite.
        StartCoroutine(GetImageFromURL(avatarPath, res => { avatarImage.sprite = res; }));
        nameText.text = name;
        if (!string.IsNullOrEmpty(age))
        {
            ageText.text = age;
            ageText.gameObject.SetActive(true);
        }
        else
        {
            ageText.gameObject.SetActive(false);
        }
        
        if (editProfile != null)
        {
            EditProfile = editProfile;
        }
    }

    public void OnEditButtonClicked()
    {
        EditProfile?.Invoke();
    }
    
    private IEnumerator GetImageFromURL(string url, System.Action<Sprite> callback)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
        uwr.downloadHandler = texD;
        yield return uwr.SendWebRequest();
        if (!(uwr.isNetworkError || uwr.isHttpError))
        {
            var texture2D = texD.texture;
            // The rect covers the whole texture, so 256x256 pixels gives Rect(0, 0, 256, 256).
            // Vector2.one / 2 puts the pivot at the centre, (0.5, 0.5).
            Sprite mySprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                Vector2.one / 2);
            callback?.Invoke(mySprite);
        }
        uwr.Dispose();
    }
}
