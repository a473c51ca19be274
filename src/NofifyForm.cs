/*
 * Notification list panel. Start requests every notification for the logged-in user's id. When the
 * request succeeds, one card is instantiated under root for each entry that APIRequest collected.
 * Clicking a card marks that notification read and, for link-type entries with a URL, opens the
 * URL.
 */
using UnityEngine;
using static Template_Manager;

public class NofifyForm : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform root;

    // Start is called before the first frame update
    void Start()
    {
        GetAllNotifies();
    }

    private void GetAllNotifies()
    {
        MainInfo main_info = APIRequest.instance.userInfo.info;
        StartCoroutine(APIRequest.instance.ApiGetAllNotifies(main_info.id.ToString(), OnLoadDone));
    }

    /// <summary>
    /// A false result leaves the list empty and shows no message.
    /// </summary>
    private void OnLoadDone(bool res)
    {
        if (res)
        {
            Debug.Log(res);
            InsertNotifyCards();
        }

    }

    private void InsertNotifyCards()
    {
        foreach(NotifyData data in APIRequest.instance.notifyDatas)
        {
            GameObject notifyCardObj = Instantiate(prefab, root);
            NotifyCardController notifyCardController = notifyCardObj.GetComponent<NotifyCardController>();
            // The lambda captures this iteration's data, so each card's click acts on its own id,
            // type and url.
            notifyCardController.Initialize(data._id, data.image, data.name, AgeCalculator.DisplayTimeAgo(data.time), () => { this.ActionByType(data._id, data.type, data.url); });
        }
    }
    private void ActionByType(string id, int type, string url)
    {
        // Mark read for this notify
        StartCoroutine(APIRequest.instance.ApiMarkReadNotify(id));
        // Other types are only marked read; a link type with an empty or null url also does
        // nothing further.
        if (type == (int)TypeAction.link)
        {
            // Open URL
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }
    public void BackFromNotifyPanel()
    {
        Destroy(gameObject);
    }
}
