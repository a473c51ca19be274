using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Home scene manager: builds the roadmap of levels, units, lessons and parts, opens a part's
/// game list, and keeps the learner's current ids and local scores.
/// </summary>
public class HomeManager : MonoBehaviour
{
    public static HomeManager instance;

    // The current level, unit, lesson, part and step (exercise) ids.
    public static int idLevel;
    public static int idUnit;
    public static int idLesson;
    public static int idPart;
    public static int idStep;
    // The current level number.
    public static int level;
    public static int vipDay;
    public static bool checkParentGate;
    public static int mTypeLesson;
    public static int indexMoveBackPart;
    // Fake stickers collected, kept on the device; 0 means the child has no character yet.
    public static int indexStickerFake
    {
        get { return PlayerPrefs.GetInt("IndexStickerFake", 0); }
        set { PlayerPrefs.SetInt("IndexStickerFake", value); }
    }
    // Sent with the log reports.
    public static string userId;
    public static string deviceId;

    // Local scores as text, keyed by Key of the lesson's or the part's ids.
    public Dictionary<string, string> dicTotalLesson = new Dictionary<string, string>();
    public Dictionary<string, string> dicTotalPart = new Dictionary<string, string>();

    /// <summary>The ids joined with a separator, so level 1 unit 12 and level 11 unit 2 keep apart.</summary>
    public static string Key(params int[] ids)
    {
        return string.Join("_", ids);
    }
    // Downloaded files by cache name; true means the file is on disk.
    public Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();

    public GameObject Loadding1;
    public GameObject canvas2;
    public GameObject PanelPart;
    public GameObject PanelHome;
    public GameObject PanelPopUpPanelThongBao;
    public GameObject popupQuyenTruyCapMicro;
    public GameObject PanelPopUpUserFree;
    public List<GameObject> listLesson = new List<GameObject>();
    // The roadmap's prefabs and where they go. A unit prefab holds its lesson row at child 0 of
    // child 0, and a lesson prefab is a slot whose child 1 is the lesson (child 0 the connector).
    public int productId = 1;
    public GameObject levelPrefab, unitPrefab, lessonPrefab, itemLevelPrefab, partPrefab;
    public Transform contentLevel, contentUnit, contentLevelDetail, contentPart;
    // The parent's account panel; its root carries the PanelUnitIconsController it expects.
    public GameObject PanelAccountDetailPrefab;
    // The lesson reward (gift box and sticker), opened over canvas2 when a lesson gets its first score.
    public GameObject PanelAddStickerPrefab;
    private List<APIRequest.PartItem> listPart = new List<APIRequest.PartItem>();

    public string urlSticker;
    public string textUnLockUnitHocTrongTuan;
    public string part_Code;
    public bool checkVipDay;
    public bool isStartPartNew;
    public bool isClickPart;
    public int indexPart;
    public bool isReview;
    public bool isBackHome;
    public bool BuildTestGame;
    public bool _StartUpPoint;
    public DateTime timeStartStep;

    // Local learning totals; pointAvg is the sum of the lesson scores.
    public int lessonFinished;
    public int totalWordLearned;
    public int totalSentenceLearned;
    public float pointAvg;
    public float pointListen;
    public float pointSpeak;
    public float pointReads;
    public float pointWrite;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads back the signed-in user's VIP days, the saved scores and the chosen level, waits for
    /// the profile, then builds the level buttons and the chosen level's units and lessons.
    /// </summary>
    private IEnumerator Start()
    {
        vipDay = APIRequest.instance.userInfo.info.days_vip;
        checkVipDay = vipDay > 0;
        userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        deviceId = SystemInfo.deviceUniqueIdentifier;
        // Saved scores are kept in PlayerPrefs as JSON under the dictionaries' names; each score is
        // text that Home_Lesson and Home_Part read with float.Parse.
        dicTotalLesson = JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString("dicTotalLesson", "{}"));
        dicTotalPart = JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString("dicTotalPart", "{}"));
        yield return APIRequest.instance.ApiGetProfileUser(PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1), PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""), ok => { });

        List<APIRequest.LevelItem> levels = null;
        yield return APIRequest.instance.ApiGetListLevel(productId, (ok, list) => levels = list);
        if (levels == null || levels.Count == 0)
        {
            yield break;
        }
        // Home_Level saves the chosen level before Home reloads; until then the first level is used.
        idLevel = PlayerPrefs.GetInt("LevelId", levels[0].id);
        level = int.Parse(PlayerPrefs.GetString("TextLevel", levels[0].level.ToString()));
        foreach (APIRequest.LevelItem item in levels)
        {
            Home_Level button = Instantiate(levelPrefab, contentLevel).GetComponent<Home_Level>();
            button.id = item.id;
            button.levelId = item.level;
            button.txtNameLevel.text = item.name;
            button.numberVoca.text = button.numberVocaInDetail.text = item.totalWord.ToString();
            button.numberSten.text = button.numberStenInDetail.text = item.totalSentence.ToString();
        }

        List<APIRequest.UnitItem> units = null;
        yield return APIRequest.instance.ApiGetListUnit(idLevel, (ok, list) => units = list);
        if (units == null)
        {
            yield break;
        }
        listLesson.Clear();
        LevelInfo server = ServerLevelInfo();
        foreach (APIRequest.UnitItem unitItem in units)
        {
            GameObject unit = Instantiate(unitPrefab, contentUnit);
            Home_Unit homeUnit = unit.GetComponent<Home_Unit>();
            homeUnit.idUnit = unitItem.id.ToString();
            homeUnit.Name.text = unitItem.name;
            homeUnit.Des.text = unitItem.description;
            foreach (APIRequest.LessonItem item in unitItem.lessons)
            {
                Home_Lesson lesson = Instantiate(lessonPrefab, unit.transform.GetChild(0).GetChild(0)).transform.GetChild(1).GetComponent<Home_Lesson>();
                lesson.idLevel = idLevel;
                lesson.idUnit = unitItem.id;
                lesson.idLesson = item.id;
                lesson.nameLesson.text = item.name;
                lesson.DesLesson.text = item.description;
                lesson.lesson_code = item.lesson_code;
                lesson.mTypeLesson = item.type;
                lesson.indexLesson = listLesson.Count;
                lesson.nameActivity = item.name;
                lesson.Sticker.GetComponent<StickerDetail>().urlImg = string.IsNullOrEmpty(item.sticker) ? "" : LocalPathUtils.GetURLString(item.sticker);
                // The first lesson and any after a scored one (saved here or finished on the server)
                // are open; the rest keep their lock.
                Home_Lesson before = listLesson.Count > 0 ? listLesson[listLesson.Count - 1].GetComponent<Home_Lesson>() : null;
                lesson.LockAndStar.SetActive(before != null && !dicTotalLesson.ContainsKey(Key(before.idLevel, before.idUnit, before.idLesson))
                    && (server == null || !server.lessonFinished.Contains(before.idLesson)));
                lesson.FillStar();
                listLesson.Add(lesson.gameObject);

                ItemLevel entry = Instantiate(itemLevelPrefab, contentLevelDetail).GetComponent<ItemLevel>();
                entry.textTitle.text = item.name;
                entry.textContent.text = item.description;
            }
        }
    }

    public void LoadSceneHome()
    {
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Car images take the config's theme files (car_1.png, ... or unit_1.png, ... when isCar is
    /// off) from the theme folder, as PanelUnitIconsController reads its theme; a missing file
    /// keeps the scene's sprite.
    /// </summary>
    public void ChangeThemeCarUnit(Image[] car, bool isCar)
    {
        if (APIRequest.instance.dataConfig.data.themes == null)
        {
            return;
        }
        for (int i = 0; i < car.Length; i++)
        {
            string filePath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url + (isCar ? "car_" : "unit_") + (i + 1) + ".png";
            if (File.Exists(filePath))
            {
                car[i].sprite = ImagePersistor.GetSpriteFromLocal(filePath);
            }
        }
    }

    public void OnClickLessonInLevelDetail(int index)
    {
        listLesson[index].GetComponent<Home_Lesson>().OnClickLesson();
    }

    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListPart(idLesson, (ok, parts) =>
        {
            listPart = parts ?? new List<APIRequest.PartItem>();
            callback(ok);
        }));
    }

    /// <summary>
    /// Builds the fetched parts under PanelPart and shows it. A part opens when it is the first or
    /// the one before it is complete (in the profile or the saved scores); Home_Part shows the
    /// completion and stars itself.
    /// </summary>
    public void CallbackListPart(bool isSuccess)
    {
        Loadding1.SetActive(false);
        if (!isSuccess)
        {
            return;
        }
        PanelPart.SetActive(false);
        foreach (Transform old in contentPart)
        {
            Destroy(old.gameObject);
        }
        ProfileData profile = APIRequest.instance.profileUser.data;
        string levelKey = idLevel.ToString();
        bool open = true;
        for (int i = 0; i < listPart.Count; i++)
        {
            Home_Part part = Instantiate(partPrefab, contentPart).GetComponent<Home_Part>();
            part.idPart = listPart[i].id;
            part.partCode = listPart[i].part_code;
            part.Name.text = listPart[i].name;
            part.textNumber.text = (i + 1).ToString();
            part.PartVisible.SetActive(!open);
            part.btnPart.interactable = open;
            open = (profile != null && profile.levelInfos.ContainsKey(levelKey) && profile.levelInfos[levelKey].partPoints.ContainsKey(part.idPart.ToString()))
                || dicTotalPart.ContainsKey(Key(idLevel, idUnit, idLesson, part.idPart));
        }
        PanelPart.SetActive(true);
    }

    /// <summary>
    /// A Game scene sets _StartUpPoint after its last activity; the score is then sent from here,
    /// since the Game scene goes away.
    /// </summary>
    private void Update()
    {
        if (_StartUpPoint)
        {
            _StartUpPoint = false;
            StartCoroutine(UpPointToServer());
        }
    }

    /// <summary>
    /// Fetches the part's game list into APIRequest.dataListGame, then each game's exercise data
    /// into dicData; the callback hears whether all of it arrived.
    /// </summary>
    public void CallApiListGame(int idPart, Action<bool> callback)
    {
        IEnumerator Fetch()
        {
            bool ok = false;
            yield return APIRequest.instance.ApiGetListGame(idPart, res => ok = res);
            for (int i = 0; ok && i < APIRequest.instance.dataListGame.games.Count; i++)
            {
                yield return APIRequest.instance.ApiGetGameInfo(APIRequest.instance.dataListGame.games[i].id, (id, res) => ok = res);
            }
            callback(ok);
        }
        StartCoroutine(Fetch());
    }

    /// <summary>
    /// Hides home and opens the Game scene over it, or tells the user the part could not be fetched.
    /// A free user's new part counts toward the daily limit that Home_Part checks; the first one
    /// starts its window.
    /// </summary>
    public void CallbackListGame(bool isSuccess)
    {
        Loadding1.SetActive(false);
        if (!isSuccess)
        {
            GameObject popUp = Instantiate(PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            popUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = Lean.Localization.LeanLocalization.GetTranslationText("message/networkDisconnected");
            return;
        }
        if (vipDay <= 0 && isStartPartNew)
        {
            if (PlayerPrefs.GetString("TimeUnlockPart", "") == "")
            {
                PlayerPrefs.SetString("TimeUnlockPart", DateTime.Now.ToString());
            }
            PlayerPrefs.SetInt("IndexPartMax", PlayerPrefs.GetInt("IndexPartMax", 0) + 1);
        }
        PanelHome.SetActive(false);
        SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Sends the part's point, the average of its exercises' points, with their step scores; keeps
    /// it in dicTotalPart (saved in PlayerPrefs) under the key Home_Part reads, whether or not the
    /// server answered; then closes the Game scene, if open, and shows home.
    /// </summary>
    public IEnumerator UpPointToServer()
    {
        float point = 0;
        foreach (StepInfo step in APIRequest.instance.upPoint.steps.Values)
        {
            point += step.point;
        }
        if (APIRequest.instance.upPoint.steps.Count > 0)
        {
            point /= APIRequest.instance.upPoint.steps.Count;
        }
        yield return APIRequest.instance.ApiUpPoint(PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1), PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""),
            idLevel, idUnit, idLesson, idPart, point, (ok, message) => Debug.Log("UpPoint " + ok + ": " + message));
        dicTotalPart[Key(idLevel, idUnit, idLesson, idPart)] = point.ToString();
        PlayerPrefs.SetString("dicTotalPart", JsonConvert.SerializeObject(dicTotalPart));
        // The lesson's score, read by Home_Lesson, is its parts' average once every part has one;
        // the first time it has one, the reward opens.
        string lessonKey = Key(idLevel, idUnit, idLesson);
        float total = 0;
        int scored = 0;
        foreach (Transform node in contentPart)
        {
            if (dicTotalPart.TryGetValue(Key(idLevel, idUnit, idLesson, node.GetComponent<Home_Part>().idPart), out string score))
            {
                total += float.Parse(score);
                scored++;
            }
        }
        if (scored > 0 && scored == contentPart.childCount)
        {
            if (!dicTotalLesson.ContainsKey(lessonKey))
            {
                Instantiate(PanelAddStickerPrefab, canvas2.transform);
            }
            dicTotalLesson[lessonKey] = (total / scored).ToString();
            PlayerPrefs.SetString("dicTotalLesson", JsonConvert.SerializeObject(dicTotalLesson));
        }
        if (SceneManager.GetSceneByName("Game").isLoaded)
        {
            SceneManager.UnloadSceneAsync("Game");
        }
        PanelHome.SetActive(true);
    }

    /// <summary>
    /// Opens the parent's account panel; for a locked lesson it opens on its purchase offer.
    /// </summary>
    public void OnClickInfoParent(int action)
    {
        PanelAccountDetail panel = Instantiate(PanelAccountDetailPrefab, canvas2.transform).GetComponent<PanelAccountDetail>();
        if (action == (int)Define.ParentAction.OPEN_LOCKED_LESSON)
        {
            panel.OnClickDangKyMua(false, "OpenLockedLesson");
        }
    }

    /// <summary>
    /// A frame later opens the parent's account panel as OnClickInfoParent does and, for action 1,
    /// its purchase offer with source as the channel; isBack becomes isBackHome.
    /// </summary>
    public IEnumerator delayOnClickInfoParent(int action, string source, bool isBack)
    {
        yield return null;
        OnClickInfoParent(action);
        if (action == 1)
        {
            PanelAccountDetail.instance.OnClickDangKyMua(isBack, source);
        }
    }

    /// <summary>Closes the parent's account panel.</summary>
    public void OnClickBackInfoParent()
    {
        Destroy(PanelAccountDetail.instance.gameObject);
    }

    /// <summary>Opens the results panel over the account panel, with the local totals brought up to date.</summary>
    public void OpenLearningOutcomeStatements()
    {
        KeepLocalTotals();
        Instantiate(PanelAccountDetail.instance.KetQuaHocTapPrefab, PanelAccountDetail.instance.transform);
    }

    /// <summary>The current level's progress in the server's profile, or null when it has none.</summary>
    static LevelInfo ServerLevelInfo()
    {
        LevelInfo server = null;
        if (APIRequest.instance.profileUser.data != null)
        {
            APIRequest.instance.profileUser.data.levelInfos.TryGetValue(idLevel.ToString(), out server);
        }
        return server;
    }

    /// <summary>
    /// Totals of this level's lessons that have a score saved here. The results panel adds the
    /// lessons the server lists as finished, so those are not counted again; pointAvg sums every
    /// saved lesson score. Words, sentences and skills are not in the saved scores and stay 0.
    /// </summary>
    void KeepLocalTotals()
    {
        LevelInfo server = ServerLevelInfo();
        lessonFinished = 0;
        pointAvg = 0;
        foreach (GameObject item in listLesson)
        {
            Home_Lesson lesson = item.GetComponent<Home_Lesson>();
            if (dicTotalLesson.TryGetValue(Key(lesson.idLevel, lesson.idUnit, lesson.idLesson), out string score))
            {
                pointAvg += float.Parse(score);
                if (server == null || !server.lessonFinished.Contains(lesson.idLesson))
                {
                    lessonFinished++;
                }
            }
        }
    }

    // The app's pages on its site, and its store page.
    const string siteURL = "https://www.learnapp.example/";

    static string StoreURL()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer ? "https://apps.apple.com/app/id0000000000"
            : "https://play.google.com/store/apps/details?id=com.example.learnapp";
    }

    public void KetNoiGiaoVien()
    {
        Application.OpenURL(siteURL + "ket-noi-giao-vien");
    }

    public void CauHoiThuongGap()
    {
        Application.OpenURL(siteURL + "cau-hoi-thuong-gap");
    }

    /// <summary>
    /// The reward sticker reached the album. A fake one (level 1, up to the third) is counted, so
    /// the next reward shows the next fake sticker.
    /// </summary>
    public void OnClickButtonSticker()
    {
        if (indexStickerFake <= 2 && level <= 1)
        {
            indexStickerFake++;
        }
    }

    public void RateApp()
    {
        Application.OpenURL(StoreURL());
    }

    public void ShareApp()
    {
        new NativeShare().SetText(StoreURL()).Share();
    }

    public void VeChungToi()
    {
        Application.OpenURL(siteURL + "ve-chung-toi");
    }
}
