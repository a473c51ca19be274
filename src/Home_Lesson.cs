/*
 * Drives one lesson tile on the home roadmap. FillStar looks up this tile's level, unit and lesson
 * key in HomeManager.instance.dicTotalLesson and, when a score exists, shows the unlocked look and
 * one to three stars, and stores the score in scoreLesson. OnClickLesson copies the tile's ids and
 * hierarchy position into HomeManager's static fields and applies a server-configured lesson
 * limit. It then branches on vipDay, the parent gate and a saved trial timestamp, and either shows
 * a popup or requests the lesson's part list. Unscored lessons fall through to GioiHanViecHoc,
 * which applies a PlayerPrefs-based limit before loading.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Lean.Localization;

public class Home_Lesson : MonoBehaviour
{
    public Image imgLesson;
    public Text nameLesson;
    public Text DesLesson;
    /// <summary>
    /// HomeManager.Key combines these into keyLesson, and they are copied into HomeManager's
    /// statics on click; idLesson is also the argument to CallApiListPart.
    /// </summary>
    public int idLesson, idLevel, idUnit;
    /// <summary>
    /// LockAndStar and StarEnable are addressed by child index: FillStar expects LockAndStar to
    /// have at least two children and StarEnable at least three.
    /// </summary>
    public GameObject PanelPopUpPanelThongBao, LockAndStar, StarEnable;
    public string keyLesson;
    public GameObject Sticker;
    /// <summary>
    /// OnClickLesson treats 0 as not yet scored; within this class the value is only assigned by
    /// FillStar.
    /// </summary>
    public float scoreLesson;
    public GameObject banTayHuongDan;
    public string lesson_code;
    /// <summary>
    /// Compared with Define.DisplayType values to decide how far up the hierarchy the
    /// back-navigation index is read.
    /// </summary>
    public int mTypeLesson;
    /// <summary>
    /// Position checked against the API_LESSON_LIMIT_NEW limit and against
    /// Define.LessonIndex.LESSON_TRIAL.
    /// </summary>
    public int indexLesson;
    /// <summary>
    /// Only the exact value "Activity" exempts this tile from the limit in GioiHanViecHoc.
    /// </summary>
    public string nameActivity;
    private void Start()
    {
        // Hides the parent's first child only when the parent is the last sibling; e.g. with 4
        // siblings, the parent at index 3 gives 3 + 1 == 4, so that child is hidden.
        if (this.transform.parent.GetSiblingIndex() + 1 == this.transform.parent.parent.childCount)
        {
            this.transform.parent.GetChild(0).gameObject.SetActive(false);
        }

        else
        {
            this.transform.parent.GetChild(0).gameObject.SetActive(true);

        }
    }
    public void FillStar()
    {
        // If dicTotalLesson has no entry for this key, nothing changes and the tile keeps its
        // prefab look and its current scoreLesson.
        keyLesson = HomeManager.Key(idLevel, idUnit, idLesson);
        if (HomeManager.instance.dicTotalLesson.ContainsKey(keyLesson))
        {
            if(banTayHuongDan != null)
            {
                banTayHuongDan.SetActive(false);
            }
            LockAndStar.SetActive(true);
            LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
            LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
            nameLesson.color = new Color32(53, 74, 84, 255);
            DesLesson.color = new Color32(53, 74, 84, 255);
            if(Sticker != null)
            {
                Sticker.transform.GetChild(0).gameObject.SetActive(false);
            }
            // Scores are stored as strings and parsed with float.Parse, which throws on
            // non-numeric text and follows the current culture's decimal separator. Bands: 30 or
            // less gives one star, above 30 and below 80 gives two, and 80 and up gives three;
            // e.g. 30 → one, 79.5 → two, 80 → three.
            if (float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) <= 30)
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(false);
                StarEnable.transform.GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) > 30 && float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) < 80)
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                StarEnable.transform.GetChild(2).gameObject.SetActive(false);


            }
            else
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                StarEnable.transform.GetChild(2).gameObject.SetActive(true);

            }
            // The score is assigned after the stars, so OnClickLesson sees a non-zero score only
            // for tiles that FillStar found with a non-zero entry.
            scoreLesson = float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]);
        }
    }
    public void OnClickLesson()
    {
        if (mTypeLesson == (int)Define.DisplayType.PART_RELEARN || mTypeLesson == (int)Define.DisplayType.PART_LEARNING)
        {
            // PART display types sit three levels below the element whose sibling index is stored;
            // other types sit one level deeper, so one more parent is climbed.
            HomeManager.indexMoveBackPart = this.gameObject.transform.parent.parent.parent.GetSiblingIndex();
        }
        else
        {
            HomeManager.indexMoveBackPart = this.gameObject.transform.parent.parent.parent.parent.GetSiblingIndex();
        }
        HomeManager.mTypeLesson = mTypeLesson;

        int maxLessonToStudy = GetMaxLessonToStudy();
        int levelLockLesson = GetLevelLockLesson();
        // A limit of -1 means none was configured, and the check is skipped. Example: with a limit
        // of 3 and the player's level equal to the configured lock level, indexLesson 3 and above
        // is blocked while 0–2 pass. Loadding1 is switched off so the loading overlay does not
        // stay active behind the locked popup.
        if (maxLessonToStudy != -1 && indexLesson >= maxLessonToStudy && levelLockLesson == HomeManager.level)
        {
            GameObject popUp = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/lockedMessage");
            HomeManager.instance.Loadding1.SetActive(false);
            return;
        }
        // Today's date at midnight; only the trial branch uses it, to count whole days since the
        // saved unlock time.
        DateTime startDateTime = DateTime.Now.Date;
        HomeManager.idLevel = idLevel;
        HomeManager.idLesson = idLesson;
        HomeManager.idUnit = idUnit;
        SoundManager.instance.PlayFxSound("roadmap_onclick");
        // With vipDay above zero, scored lessons open directly and unscored ones go through the
        // GioiHanViecHoc limit.
        if (HomeManager.vipDay > 0)
        {
            if (scoreLesson != 0)
            {
                // Each loading path turns on Loadding1 and hides the hand guide if present. It
                // then passes the sticker URL to HomeManager (an empty string when there is no
                // sticker) before requesting the part list.
                HomeManager.instance.Loadding1.SetActive(true);
                if(banTayHuongDan != null)
                {
                    banTayHuongDan.SetActive(false);
                }
                if (Sticker != null)
                {
                    HomeManager.instance.urlSticker = Sticker.GetComponent<StickerDetail>().urlImg;

                }
                else
                {
                    HomeManager.instance.urlSticker = "";

                }
                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
            }
            else
            {
                GioiHanViecHoc();
            }
        }
        else
        {
            // Without vipDay but with the parent gate set, an unscored lesson opens the parent
            // screen with OPEN_LOCKED_LESSON instead of loading.
            if (HomeManager.checkParentGate)
            {
                if (scoreLesson == 0)
                {
                    HomeManager.instance.OnClickInfoParent((int)Define.ParentAction.OPEN_LOCKED_LESSON);
                }else
                if (scoreLesson != 0)
                {
                    HomeManager.instance.Loadding1.SetActive(true);
                    if (banTayHuongDan != null)
                    {
                        banTayHuongDan.SetActive(false);
                    }
                    if (Sticker != null)
                    {
                        HomeManager.instance.urlSticker = Sticker.GetComponent<StickerDetail>().urlImg;

                    }
                    else
                    {
                        HomeManager.instance.urlSticker = "";

                    }
                    HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                }
                else
                {
                    GioiHanViecHoc();
                }
            }
            else
            {
                // The trial branch needs the trial index, no score and a non-empty saved
                // timestamp; an empty key sends the click to the general path below.
                if (indexLesson == (int)Define.LessonIndex.LESSON_TRIAL && scoreLesson == 0 && PlayerPrefs.GetString("TimeUnlockUnitTraial") != "")
                {
                    // Convert.ToDateTime parses with the current culture and throws if the saved
                    // text is not a valid date.
                    DateTime timeUnlock = global::System.Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockUnitTraial"));
                    // Days truncates toward zero. Saved yesterday at 18:00 against today at 00:00
                    // is 6 hours, so the result is 0 and the popup shows. Saved two days back at
                    // 18:00 is 1 day 6 hours, so the result is 1 and the lesson proceeds.
                    int totalDayUnLock = (startDateTime - timeUnlock).Days;
                 
                    if (totalDayUnLock < 1)
                    {
                        GameObject popUp = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
                        popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.SetActive(true);
                        SoundManager.instance.StopfxSource();
                        SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
                    }
                    else
                    {
                        // Clearing the timestamp makes later clicks skip the trial branch. Because
                        // the outer condition requires scoreLesson == 0, execution here continues
                        // in GioiHanViecHoc.
                        PlayerPrefs.SetString("TimeUnlockUnitTraial", "");
                        if (scoreLesson != 0)
                        {
                            HomeManager.instance.Loadding1.SetActive(true);
                            if (banTayHuongDan != null)
                            {
                                banTayHuongDan.SetActive(false);
                            }
                            if (Sticker != null)
                            {
                                HomeManager.instance.urlSticker = Sticker.GetComponent<StickerDetail>().urlImg;

                            }
                            else
                            {
                                HomeManager.instance.urlSticker = "";

                            }
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                        }
                        else
                        {
                            GioiHanViecHoc();
                        }
                     
                    }
                }
                else
                {
                    if (scoreLesson != 0)
                    {
                        HomeManager.instance.Loadding1.SetActive(true);
                        if (banTayHuongDan != null)
                        {
                            banTayHuongDan.SetActive(false);
                        }
                        if (Sticker != null)
                        {
                            HomeManager.instance.urlSticker = Sticker.GetComponent<StickerDetail>().urlImg;

                        }
                        else
                        {
                            HomeManager.instance.urlSticker = "";

                        }
                        HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
                    }
                    else
                    {
                        GioiHanViecHoc();
                    }
                }
            }
        }
    }
    public void GioiHanViecHoc()
    {
        // An unset "TongSoNgayUnLock" reads as 100, so the limit only applies once a value below 5
        // has been stored; e.g. a stored 3 blocks any tile whose nameActivity is not "Activity".
        if (PlayerPrefs.GetInt("TongSoNgayUnLock", 100) < 5 && nameActivity != "Activity")
        {
            GameObject popUp = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = HomeManager.instance.textUnLockUnitHocTrongTuan;
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.HOC_NHANH_QUA);
            HomeManager.instance.Loadding1.SetActive(false);
            if (DemoSendNotify.instance != null)
            {
                SendNotifyStudyUnlock();
            }
        }
        else
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            // The ids are assigned here as well, so HomeManager's statics hold this tile's ids
            // even when this method is called without going through OnClickLesson.
            HomeManager.idLevel = idLevel;
            HomeManager.idLesson = idLesson;
            HomeManager.idUnit = idUnit;
            HomeManager.instance.Loadding1.SetActive(true);
            if (Sticker != null)
            {
                HomeManager.instance.urlSticker = Sticker.GetComponent<StickerDetail>().urlImg;

            }
            else
            {
                HomeManager.instance.urlSticker = "";

            }
            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);
        }
    }
    public void OnClickLessonUnLock()
    {
        // checkVipDay picks between the two popup variants and their sounds; StopfxSource cuts any
        // effect already playing before the new one starts.
        if (HomeManager.instance.checkVipDay)
        {
            GameObject popUp = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);

        }
        else
        {
            GameObject popUp = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.SetActive(true);
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);

        }
    }
    private void SendNotifyStudyUnlock()
    {
        // Sends unless the "SendNotiStudyUnlock" pref equals 1; an unset pref reads as 0, and this
        // method never sets it.
        if (PlayerPrefs.GetInt("SendNotiStudyUnlock", 0) != 1)
        {
            DemoSendNotify.instance.SendStudyReminderAfterLock();
        }
    }
    /// <summary>
    /// Scans the config entries in order and returns the first "API_LESSON_LIMIT_NEW" value;
    /// int.Parse throws on non-integer text. Returns -1 when the config, its data or the key is
    /// missing.
    /// </summary>
    private int GetMaxLessonToStudy()
    {
        //Call Config From API
        if (APIRequest.instance.dataConfig != null)
        {
            if (APIRequest.instance.dataConfig.data != null)
            {
                for (int i = 0; i < APIRequest.instance.dataConfig.data.configs.Length; i++)
                {
                    if (APIRequest.instance.dataConfig.data.configs[i].key.Equals("API_LESSON_LIMIT_NEW"))
                    {
                        return int.Parse(APIRequest.instance.dataConfig.data.configs[i].value);
                    }
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Same scan for "LEVEL_LOCK_LESSON", with a fallback of 1; that fallback only matters when the
    /// lesson limit itself was found.
    /// </summary>
    private int GetLevelLockLesson()
    {
        //Call Config From API
        if (APIRequest.instance.dataConfig != null)
        {
            if (APIRequest.instance.dataConfig.data != null)
            {
                for (int i = 0; i < APIRequest.instance.dataConfig.data.configs.Length; i++)
                {
                    if (APIRequest.instance.dataConfig.data.configs[i].key.Equals("LEVEL_LOCK_LESSON"))
                    {
                        return int.Parse(APIRequest.instance.dataConfig.data.configs[i].value);
                    }
                }
            }
        }
        return 1;
    }
}
