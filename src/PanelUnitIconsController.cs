/*
 * Controls icons on a panel: the info button sprite, the VIP badge, the notification icon, the
 * sale text and the report/gift buttons. Awake publishes the component through the static instance
 * field; the last one to wake is the one kept. OnEnable hides the gift button for users with VIP
 * days left, uses the alternate sale sprite when the language is English, and shows the report
 * button only when AgeCalculator reports a new week. Other code calls the public methods to switch
 * sprites by VIP or notification state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class PanelUnitIconsController : MonoBehaviour
{
    /// <summary>
    /// Anchored positions; the gift button sits at x -459 beside a visible report button, and at
    /// -333 when it is hidden.
    /// </summary>
    public Dictionary<string, Vector3> btnGroupLocalPos = new()
    {
        {"report", new Vector3(-177, -61, 0)},
        {"gift", new Vector3(-459, -57, 0)},
        {"gift_def", new Vector3(-333, -57, 0)}
    };
    public List<Sprite> spriteDefaultVIP = default;
    public List<Sprite> spriteDefaultNoti = default;
    public Image iconParent = default;
    public Image iconNoti = default;
    public Image textSaleOff = default;
    public Sprite textSaleOffPrefab = default;
    public GameObject reportBtn = default;
    public GameObject gift;
    public GameObject vipIconAboveAvatar;

    public static PanelUnitIconsController instance;

    void Start() {

    }

    private void Awake()
    {
        instance = this;   
    }
    void OnEnable()
    {
        if (APIRequest.instance.userInfo.info.days_vip > 0)
        {
            gift.SetActive(false);
        }
        if(Lean.Localization.LeanLocalization.CurrentLanguage == "English")
        {
            textSaleOff.sprite = textSaleOffPrefab;
        }

        ShowReportBtn(AgeCalculator.IsNewWeek());
    }

    public void ChangeSpriteInfoBtn(bool isVip)
    {
        if (APIRequest.instance.dataConfig.data.themes != null)
        {
            string filePath = "";
            if (isVip)
            {
                // The path is the persistent data folder joined directly with the theme url and a
                // file name, so the url must supply its own separators.
                filePath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url + "btn_parent_vip.png";
            }
            else
            {
                filePath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url + "btn_parent.png";
            }
            // With a theme configured but no file on disk, the current sprite is kept and only
            // resized below.
            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                // The 8x8 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                Texture2D themeButton = new Texture2D(8, 8);
                themeButton.LoadImage(fileData);

                // Pivot at the bottom-left corner, 100 pixels per unit.
                Sprite themeSprite = Sprite.Create(themeButton, new Rect(0.0f, 0.0f, themeButton.width, themeButton.height), Vector2.zero, 100.0f);
                iconParent.sprite = themeSprite;
            }

        }
        else
        {
            if (isVip)
            {
                // Index 1 is the VIP sprite and index 0 the normal one, so the list needs at least
                // two entries.
                iconParent.sprite = spriteDefaultVIP[1];
            }
            else
            {
                iconParent.sprite = spriteDefaultVIP[0];
            }

        }

        // Resizes the Image to the chosen sprite's pixel size, whichever branch set it.
        iconParent.SetNativeSize();
    }

    public void ShowHideIconVip(bool isVip)
    {
        if (isVip)
        {
            vipIconAboveAvatar.SetActive(true);
        }
        else
        {
            vipIconAboveAvatar.SetActive(false);
        }
    }

    public void ShowReportBtn(bool isShow)
    {
        if (isShow)
        {
            reportBtn.GetComponent<RectTransform>().anchoredPosition = btnGroupLocalPos["report"];
            // isShow is true in this branch, so the report button is switched on.
            reportBtn.SetActive(isShow);
            gift.GetComponent<RectTransform>().anchoredPosition = btnGroupLocalPos["gift"];

        }
        else
        {
            gift.GetComponent<RectTransform>().anchoredPosition = btnGroupLocalPos["gift_def"]; ;
            reportBtn.SetActive(isShow);
        }

    }

    public void ShowNewNotify(bool isShow)
    {
        if (isShow)
        {
            // Index 1 is the new-notification sprite and index 0 the idle one.
            iconNoti.sprite = spriteDefaultNoti[1];
        }
        else
        {
            iconNoti.sprite = spriteDefaultNoti[0];
        }
    }
}
