/*
 * Drives one lesson-part item on the roadmap: it shows whether the part is finished and how many
 * of three stars it earned, and it starts the part when tapped. Scores come from the server
 * profile in APIRequest and from HomeManager.dicTotalPart. The local dictionary is read after the
 * server data, so it decides the stars when both have a score. A tap runs OnclickPart, then
 * LoadBaiHoc; for unfinished parts with no VIP days, LoadBaiHoc applies a daily limit kept in
 * PlayerPrefs before reaching VaoHoc and Go. Go may check speech permission first, then records
 * the chosen part in HomeManager's shared state and asks HomeManager for the part's game list.
 */
using System;
using System.IO;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Expects a fixed child layout: this object's third child carries the part's Button, and Star's
/// second child holds three star objects at indexes 0 to 2.
/// </summary>
public class Home_Part : MonoBehaviour
{
    public Text Name; //tên part/ tên bài học
    public Text textNumber; //số thứ tự bài học
    public Image imgPart; //hình bài học
    public Image BgPart; //hình nền bài học
    public Image imgLevel;//hình level
    [HideInInspector] public int idPart; //id part
    public GameObject PanelPopUpPanelThongBao; // panel thông báp khi nhấn vào bài học mà chưa học xong bài tiên quyết
    public GameObject GachNgang; // thanh ngang giữa 2 bài học
    public GameObject Star; // tổng số ngôi sao đạt được sau khi học bài học
    public GameObject PartVisible; // bài học ẩn
    public GameObject BgStar; //hình nền sao
    /// <summary>
    /// Last score parsed from dicTotalPart by Start or OnEnable; it stays 0 when the part has no
    /// local score.
    /// </summary>
    public float scorePart;
    String keyPart; //key lưu bài học đã học 

    /// <summary>
    /// Its active state is how LoadBaiHoc tells a finished part from a new one, so Start or
    /// OnEnable must have set it before the item is tapped.
    /// </summary>
    public GameObject ImgComplete;
    /// <summary>
    /// Destroyed once a part is started from this item.
    /// </summary>
    public GameObject banTayHuongDan;

    public string partCode; //part code
    public GameObject MuiTen;
    public Button btnPart;

    //set ngôi sao lên
    void Start()
    {
        // Server block: runs only when the profile has data and the current level has a point
        // entry under this part's id.
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(HomeManager.idLevel.ToString()) && APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints.ContainsKey(idPart.ToString()))
            {
                // Marks the part as done, reveals the star row, hides the hidden-part overlay and
                // makes the third child's button tappable.
                ImgComplete.SetActive(true);
                Star.transform.GetChild(1).gameObject.SetActive(true);
                PartVisible.SetActive(false);
                gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
                // Stars: 30 or less gives one, above 30 and under 80 gives two, 80 or more gives
                // three. For example, 30 gives 1, 55 gives 2 and 80 gives 3. This branch only
                // switches stars on.
                if (APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] <= 30)
                {
                    Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                }
                else if (APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] > 30 && APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] < 80)
                {
                    Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
                }
            }
        }


        // Local block: runs after the server block and sets each of the three star objects
        // explicitly, so its score decides the stars for a part present in both. It leaves
        // PartVisible as it is.
        keyPart = HomeManager.Key(HomeManager.idLevel, HomeManager.idUnit, HomeManager.idLesson, idPart);
        if (HomeManager.instance.dicTotalPart.ContainsKey(keyPart))
        {

            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);

            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            // The stored value is a string; float.Parse reads it with the current culture's number
            // format and throws if it can't.
            if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) > 30 && float.Parse(HomeManager.instance.dicTotalPart[keyPart]) < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            // Only the local block sets scorePart; the server score is never stored in it.
            scorePart = float.Parse(HomeManager.instance.dicTotalPart[keyPart]);
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation and again on each re-enable. The
    /// local-score refresh therefore repeats whenever the item is shown again, while the server
    /// block in Start runs once.
    /// </summary>
    void OnEnable()
    {
        keyPart = HomeManager.Key(HomeManager.idLevel, HomeManager.idUnit, HomeManager.idLesson, idPart);
        if (HomeManager.instance.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);

            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) > 30 && float.Parse(HomeManager.instance.dicTotalPart[keyPart]) < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            scorePart = float.Parse(HomeManager.instance.dicTotalPart[keyPart]);
            Debug.Log("ScorePart" + scorePart);
        }
    }


    /// <summary>
    /// Speech-authorization callback: when access is denied and the CheckQuyen preference equals 2,
    /// it plays a sound and opens the microphone-permission popup under HomeManager.PanelPart. For
    /// any other status or preference value it does nothing.
    /// </summary>
    public void OnAuthorizationStatusFetched(KKSpeech.AuthorizationStatus status)
    {
        if (status == KKSpeech.AuthorizationStatus.Denied)
        {
            if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
            {
                Debug.Log("nguoi dung tu choi quyen truy cap");

                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
                GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro, HomeManager.instance.PanelPart.transform);
                // Listeners on the popup's third and fourth children are cleared before new ones
                // are added; both buttons here only destroy the popup.
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);
                });
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);
                });
            }
        }
    }

    /// <summary>
    /// Opens the Android settings page for this app's own package through JNI. It gets the current
    /// activity, builds a package URI from its package name and starts an intent with that URI.
    /// Each Java reference is released by its using block. It relies on the UnityPlayer class, so
    /// it needs the Android player.
    /// </summary>
    void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string package = currentActivity.Call<string>("getPackageName");
                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                {
                    using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", package, null))
                    {
                        using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                        {
                            intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                            intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                            currentActivity.Call("startActivity", intentObject);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stamps AgeCalculator.begin with local time before any gating, so it is set even when the
    /// part ends up blocked.
    /// </summary>
    public void OnclickPart()
    {
        AgeCalculator.begin = DateTime.Now;
        LoadBaiHoc();
    }

    void LoadBaiHoc()
    {
        // Frees memory and Unity's asset cache before a part may load.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
        // With VIP days no daily limit applies; isStartPartNew only records whether the part was
        // unfinished.
        if (HomeManager.vipDay > 0)
        {
            if (ImgComplete.activeSelf)
            {
                HomeManager.instance.isStartPartNew = false;

            }
            else
            {
                HomeManager.instance.isStartPartNew = true;
            }

            VaoHoc();
        }
        else
        {

            // Without VIP days, a finished part is started here directly, skipping both the daily
            // limit and Go's microphone check.
            if (ImgComplete.activeSelf)
            {
                HomeManager.instance.isStartPartNew = false;
                // This comparison must run before part_Code is overwritten below. A different part
                // deletes the VideoGame folder under persistentDataPath and clears keyLoadVideo;
                // the same part sets reloadOrLearnAgain instead.
                if (partCode != HomeManager.instance.part_Code)
                {
                    DirectoryInfo dirDesign = new DirectoryInfo(Application.persistentDataPath + "/" + "VideoGame");
                    if (dirDesign.Exists)
                    {
                        dirDesign.Delete(true);
                    }
                    HomeManager.instance.keyLoadVideo.Clear();
                }
                else
                {
                    AuditLoadGamePart.reloadOrLearnAgain = true;
                }

                SoundManager.instance.PlayFxSound("roadmap_onclick");
                HomeManager.idPart = idPart;
                HomeManager.instance.part_Code = partCode;

                UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
                HomeManager.instance.isClickPart = true;
                // indexPart is this item's position among its siblings, so it depends on the order
                // of the roadmap layout.
                HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
                HomeManager.instance.Loadding1.SetActive(true);

                // The loading overlay is shown first; the game list for idPart is then fetched and
                // handled by HomeManager.CallbackListGame.
                HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame);

                if (banTayHuongDan != null)
                {
                    Destroy(banTayHuongDan);
                }
            }
            else
            {
                HomeManager.instance.isStartPartNew = true;
                Debug.Log("UNLOCKPART" + PlayerPrefs.GetString("TimeUnlockPart", ""));

                // Daily limit for new parts: an empty TimeUnlockPart means no limit is active. The
                // stored string goes through Convert.ToDateTime, which throws if it can't be
                // parsed.
                if (PlayerPrefs.GetString("TimeUnlockPart", "") != "")
                {
                    Debug.Log("Vao TIMEUNLOCK PART");
                    DateTime nam = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockPart", ""));

                    // Days are counted between the two dates, so any stored time earlier today gives 0
                    // and still counts as today, and one from yesterday gives 1.
                    TimeSpan _time = DateTime.Now.Date - nam.Date;
                    int day = _time.Days;
                    Debug.Log(day);
                    // On the same day the part starts only while IndexPartMax is under 2;
                    // otherwise PanelPopUpUserFree appears. For example, 1 starts the part and 2
                    // shows the popup. A stored date in the future gives a negative day count and
                    // is also treated as today.
                    if (day < 1)
                    {
                        if (PlayerPrefs.GetInt("IndexPartMax", 0) < 2)
                        {
                            VaoHoc();
                        }
                        else
                        {
                            Debug.Log("Vao SHOW PANEL USER");
                            Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                        }
                    }
                    else
                    {
                        // A day or more later, the stamp and the counter are reset and the part
                        // starts.
                        PlayerPrefs.SetString("TimeUnlockPart", "");
                        PlayerPrefs.SetInt("IndexPartMax", 0);
                        VaoHoc();
                    }
                }
                else
                {
                    VaoHoc();
                }
            }
        }
    }

    //load auto next part
    public void AutoNextPart()
    {

        // Runs the same daily check as LoadBaiHoc, but the popup appears only when IndexPartMax is
        // exactly 2, so a value of 3 still proceeds. It leaves isStartPartNew and
        // AgeCalculator.begin untouched.
        if (HomeManager.vipDay > 0)
        {
            Go();
        }
        else
        {
            if (PlayerPrefs.GetString("TimeUnlockPart", "") != "")
            {

                DateTime nam = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockPart", ""));

                TimeSpan _time = DateTime.Now.Date - nam.Date;
                int day = _time.Days;
                Debug.Log(day);

                if (day < 1)
                {
                    if (PlayerPrefs.GetInt("IndexPartMax", 0) == 2)
                    {
                        Debug.Log("Vao SHOW PANEL USER");
                        Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                    }
                    else
                    {
                        Go();
                    }
                }
                else
                {
                    PlayerPrefs.SetString("TimeUnlockPart", "");
                    PlayerPrefs.SetInt("IndexPartMax", 0);
                    Go();
                }
            }
            else
            {
                Go();
            }



        }

    }
    /// <summary>
    /// Public entry point that only forwards to Go.
    /// </summary>
    public void VaoHoc()
    {
        Go();
    }

    void Go()
    {
        // Restores full volume and stops effects and music before the part starts.
        AudioListener.volume = 1;
        SoundManager.instance.StopFxAndMusic();
        // This one part code skips the speech-permission check and also pauses background music;
        // every other code goes through the check below.
        if (partCode == "L1U01B01P01")
        {

            if (partCode != HomeManager.instance.part_Code)
            {
                DirectoryInfo dirDesign = new DirectoryInfo(Application.persistentDataPath + "/" + "VideoGame");
                if (dirDesign.Exists)
                {
                    dirDesign.Delete(true);
                }
                HomeManager.instance.keyLoadVideo.Clear();
            }
            else
            {
                AuditLoadGamePart.reloadOrLearnAgain = true;
            }


            SoundManager.instance.PlayFxSound("roadmap_onclick");
            SoundManager.instance.PauseIsPlayMusicBackGround(true);
            HomeManager.idPart = idPart;
            HomeManager.instance.part_Code = partCode;
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();

            UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
            HomeManager.instance.isClickPart = true;
            HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
            HomeManager.instance.Loadding1.SetActive(true);


            HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame);

            if (banTayHuongDan != null)
            {
                Destroy(banTayHuongDan);
            }
        }
        else
        {
            // Reads speech-recognition authorization synchronously; only Denied changes the path.
            KKSpeech.AuthorizationStatus speechPermission = KKSpeech.SpeechRecognizer.GetAuthorizationStatus();
            Debug.Log("_Status: " + speechPermission);
            if (speechPermission == KKSpeech.AuthorizationStatus.Denied)
            {
                // If access is denied and CheckQuyen is anything other than 2, Go ends here
                // without starting the part or showing anything.
                if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
                {
                    Debug.Log("nguoi dung tu choi quyen truy cap");

                    GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro, HomeManager.instance.PanelPart.transform);
                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                    _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                    // The third child closes the popup and still starts the part, using the same
                    // sequence as the other branches; the fourth child only closes it.
                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                    {

                        if (partCode != HomeManager.instance.part_Code)
                        {
                            DirectoryInfo dirDesign = new DirectoryInfo(Application.persistentDataPath + "/" + "VideoGame");
                            if (dirDesign.Exists)
                            {
                                dirDesign.Delete(true);
                            }
                            HomeManager.instance.keyLoadVideo.Clear();
                        }
                        else
                        {
                            AuditLoadGamePart.reloadOrLearnAgain = true;
                        }
                        Destroy(_popup);

                        SoundManager.instance.PlayFxSound("roadmap_onclick");
                        HomeManager.idPart = idPart;
                        HomeManager.instance.part_Code = partCode;
                        Resources.UnloadUnusedAssets();
                        Caching.ClearCache();

                        UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
                        HomeManager.instance.isClickPart = true;
                        HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
                        HomeManager.instance.Loadding1.SetActive(true);

                        HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame);

                        if (banTayHuongDan != null)
                        {
                            Destroy(banTayHuongDan);
                        }
                    });
                    _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Destroy(_popup);
                    });
                }
            }
            else
            {
                // Permission not denied: the part starts directly, with the same video-cache rule
                // as above.
                if (partCode != HomeManager.instance.part_Code)
                {
                    DirectoryInfo dirDesign = new DirectoryInfo(Application.persistentDataPath + "/" + "VideoGame");
                    if (dirDesign.Exists)
                    {
                        dirDesign.Delete(true);
                    }
                    HomeManager.instance.keyLoadVideo.Clear();

                }
                else
                {
                    AuditLoadGamePart.reloadOrLearnAgain = true;
                }

                SoundManager.instance.PlayFxSound("roadmap_onclick");
                HomeManager.idPart = idPart;
                HomeManager.instance.part_Code = partCode;
                Resources.UnloadUnusedAssets();
                Caching.ClearCache();

                UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);
                HomeManager.instance.isClickPart = true;
                HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
                HomeManager.instance.Loadding1.SetActive(true);

                HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame);

                if (banTayHuongDan != null)
                {
                    Destroy(banTayHuongDan);
                }
            }
        }
    }

    //Popup bài học bị ẩn
    public void OnClickBtnPartVisible()
    {

        // The hidden-part notice is parented to HomeManager's transform, not to this item; the
        // effects source is stopped before the lock sound plays.
        Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
    }
}
