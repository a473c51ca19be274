using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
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
    public static int indexStickerFake;
    // Sent with the log reports.
    public static string userId;
    public static string deviceId;

    // Local scores as text, keyed by the ids joined with no separator.
    public Dictionary<string, string> dicTotalLesson = new Dictionary<string, string>();
    public Dictionary<string, string> dicTotalPart = new Dictionary<string, string>();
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

    public void LoadSceneHome()
    {
    }

    public void ChangeThemeCarUnit(Image[] car, bool isCar)
    {
    }

    public void OnClickLessonInLevelDetail(int index)
    {
    }

    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
    }

    public void CallbackListPart(bool isSuccess)
    {
    }

    public void CallApiListGame(int idPart, Action<bool> callback)
    {
    }

    public void CallbackListGame(bool isSuccess)
    {
    }

    public IEnumerator UpPointToServer()
    {
        yield break;
    }

    public void OnClickInfoParent(int action)
    {
    }

    public IEnumerator delayOnClickInfoParent(int action, string source, bool isBack)
    {
        yield break;
    }

    public void OnClickBackInfoParent()
    {
    }

    public void OpenLearningOutcomeStatements()
    {
    }

    public void KetNoiGiaoVien()
    {
    }

    public void CauHoiThuongGap()
    {
    }

    public void OnClickButtonSticker()
    {
    }

    public void RateApp()
    {
    }

    public void ShareApp()
    {
    }

    public void VeChungToi()
    {
    }
}
