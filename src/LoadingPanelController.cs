/*
 * Drives the loading screen for a game part. While LoadSingleGame downloads, a fake progress
 * coroutine moves the slider toward 99%. Update reads that component's counters each frame and
 * reacts in one of three ways: it switches to a slower fake pace, gives up after too many errors
 * or too long offline, or offers a quit-or-wait dialog after a minute at 99%. When percent reaches
 * 1, Update runs doneLoading once, which fills the bar and hands off to
 * StatusManagerWhilePlayingGame.CreateListPartGame. Failure paths end in
 * ShowMessageLostInternetConnection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Lean.Common;
using Lean.Localization;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class LoadingPanelController : MonoBehaviour
{
    public StatusManagerWhilePlayingGame gameplayController;
    /// <summary>
    /// Set in Awake from the same GameObject, so Update can read its download counters from the
    /// first frame.
    /// </summary>
    private LoadSingleGame loadSingleGame;
    public PanelLoading panelLoading;
    public GameObject panelReplay;
    public GameObject loadingCirclePrefab;
    /// <summary>
    /// Set the first time the load completes and never reset here, so doneLoading runs at most once
    /// per controller.
    /// </summary>
    private bool isLoadding1Lan;
    Coroutine cortinFakeLoading;
    /// <summary>
    /// Only set when the user chooses to wait; stopped on completion so its 120 s timeout cannot
    /// fire after a finished load.
    /// </summary>
    Coroutine coroutineContinueWaiting;
    /// <summary>
    /// Makes the switch to the slow pace happen once per load; cleared when loading completes.
    /// </summary>
    bool isSlowNetworkSpeed;
    private bool isStopDownload;

    private float timerNetworkError;
    private float timerLoading;
    /// <summary>
    /// Seconds with the slider at 99% or more; it stops growing just after 60, so the quit-or-wait
    /// dialog opens once.
    /// </summary>
    float timerLoad99;

    //Animation loading
    bool OwlVotLen;
    /// <summary>
    /// Every move toward PointTo eases with curveLen and every move toward PointFrom with curveLui,
    /// for both the owl and the ship.
    /// </summary>
    public AnimationCurve curveLen;
    public AnimationCurve curveLui;

    private void Awake()
    {
        loadSingleGame = GetComponent<LoadSingleGame>();
    }

    void Start()
    {
        timerNetworkError = 0;
        timerLoading = 0;
        timerLoad99 = 0;

        // Fake progress starts at normal pace before any download state is known; Update may later
        // replace it with the slow pace.
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
    }

    // Update is called once per frame
    void Update()
    {

        // Offline time only counts while the loading panel is visible; the timer is never reset,
        // so short drops add up toward the 30 second limit. The lost-connection message hides the
        // panel, so it runs once, whether this timer or LoadSingleGame's reaches the limit first.
        if (!CheckInternetConnection.CheckConnectionNow())
        {
            if (panelLoading.gameObject.activeSelf)
            {
                timerNetworkError += Time.deltaTime;
                if (timerNetworkError >= 30)
                {
                    ShowMessageLostInternetConnection();
                }
            }
        }


        // A zero file total skips all timers, including the completion branch.
        if (loadSingleGame.IsStartGetResourcesGame == true && loadSingleGame.totalFileLoad != 0)
        {
            timerLoading += Time.deltaTime;
            if (loadSingleGame.percent < 1)
            {
                // Slow network means more than 50 s have passed with non-video files still
                // missing, e.g. 12 files of which 2 are video, and fewer than 10 loaded.
                if (!isSlowNetworkSpeed && timerLoading > 50 && loadSingleGame.fileLoaded < loadSingleGame.totalFileLoad - loadSingleGame.videoFilesNumber)
                {
                    isSlowNetworkSpeed = true;
                    Debug.Log("Chuyen sang fake loading mang cham!!!");
                    // The running loop must stop first, or both would push the slider and flip
                    // OwlVotLen together; the slow loop resumes from the current slider value.
                    StopCoroutine(cortinFakeLoading);
                    cortinFakeLoading = StartCoroutine(FakeLoading(true));
                }

                // Gives up once failed attempts exceed the file count, e.g. a 9th error with 8
                // files.
                if (!isStopDownload && loadSingleGame.errorTimesDownload > loadSingleGame.totalFileLoad)
                {
                    isStopDownload = true;
                    ShowMessageLostInternetConnection();
                }

                // The fake loader stops at about 0.99, so time spent here means the real download
                // has not finished.
                if (panelLoading._slider.value >= 0.99 && timerLoad99 <= 60)
                {
                    timerLoad99 += Time.deltaTime;
                    if (timerLoad99 >= 60)
                    {
                        ShowPanelQuitOrContinueWaiting();
                    }
                }

            }
            else
            {
                // Cancels the 120 s timeout from the wait choice, so a load that finishes during
                // the extra wait is not torn down.
                if (coroutineContinueWaiting != null)
                {
                    StopCoroutine(coroutineContinueWaiting);
                }

                // The analytics report is skipped when the reload flag is set; the flag is cleared
                // right after, so only this one load is skipped.
                if (!AuditLoadGamePart.reloadOrLearnAgain)
                {
                    UsingFirebaseAnalytic.instance.PartLoadDone(HomeManager.instance.part_Code, timerLoading.ToString());
                }
                AuditLoadGamePart.reloadOrLearnAgain = false;


                isSlowNetworkSpeed = false;
                loadSingleGame.IsStartGetResourcesGame = false;
                if (isLoadding1Lan == false)
                {
                    isLoadding1Lan = true;
                    StartCoroutine(doneLoading());
                }
            }

        }

        // The value is floored, e.g. 0.996 shows 99%, so 100% appears only when the slider is
        // exactly 1.
        panelLoading.textLoading.text = "Loading..." + (int)Math.Floor(panelLoading._slider.value*100) + "%";

    }


/// <summary>
/// Moves the bar toward 0.99 on its own, unrelated to real downloads. Each step sets a new target
/// and tweens slider and fill to it over 2.5 s, while the owl and ship swap places. Normal pace
/// counts from 0 in 0.1 steps up to about 0.3, then in 0.01 steps. Slow pace starts at the current
/// slider value and adds 0.002 per step.
/// </summary>
private IEnumerator FakeLoading(bool isSlowNetworkSpeed)
{
    //If network is OK, loading resource as normal speed
    float totalPhanTram;

    // The parameter shadows the field of the same name; only the argument picks the pace here.
    if (!isSlowNetworkSpeed)
    {
        totalPhanTram = 0;

        while (totalPhanTram < 0.99f)
        {
            if (totalPhanTram < 0.3f)
            {
                totalPhanTram += 0.1f;
            }
            else
            {
                totalPhanTram += 0.01f;
            }

            panelLoading._slider.DOValue(totalPhanTram, 2.5f);
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(totalPhanTram, 2.5f);

            //Animation loadding
            if (OwlVotLen == false)
            {
                // OwlVotLen flips every step so the owl and ship alternate direction; being a
                // field, it carries the alternation across a restart at slow pace.
                OwlVotLen = true;

                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                yield return new WaitForSeconds(0.85f);
                // Child 0 of the owl holds the Spine skeleton; fly_2 plays once, then fly_1 loops.
                TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                yield return new WaitForSpineAnimationComplete(trackEntry);
                panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
            }
            else
            {
                OwlVotLen = false;

                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                yield return new WaitForSpineAnimationComplete(trackEntry);
                panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
            }
            // A forward step waits 0.85 s twice, a return step 2.7 s, each plus the fly_2 length.
            if (OwlVotLen)
            {
                yield return new WaitForSeconds(0.85f);
            }
            else
            {
                yield return new WaitForSeconds(2.7f);
            }


        }
    }
    else
    {
        //If network is slow, loading with little speed
        totalPhanTram = panelLoading._slider.value;

        // E.g. from 0.6 it takes about 195 steps of 0.002 to reach 0.99.
        while (totalPhanTram < 0.99f)
        {
            totalPhanTram += 0.002f;

            panelLoading._slider.DOValue(totalPhanTram, 2.5f);
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(totalPhanTram, 2.5f);


            if (OwlVotLen == false)
            {
                OwlVotLen = true;

                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                yield return new WaitForSeconds(0.85f);
                TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                yield return new WaitForSpineAnimationComplete(trackEntry);
                panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
            }
            else
            {
                OwlVotLen = false;

                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                yield return new WaitForSpineAnimationComplete(trackEntry);
                panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
            }
            if (OwlVotLen)
            {
                yield return new WaitForSeconds(0.85f);
            }
            else
            {
                yield return new WaitForSeconds(2.7f);
            }
        }
    }
}


/// <summary>
/// Waits 0.3 s, then stops the fake tweens and coroutine and tweens slider and fill to 1 over 1 s.
/// If the owl is farther from x = 0 than the ship, the owl goes to PointFrom and the ship to
/// PointTo; otherwise they go the other way. After 1.3 s more it builds the games.
/// </summary>
private IEnumerator doneLoading()
{

    yield return new WaitForSeconds(0.3f);
    //Animation loadding
    if (cortinFakeLoading != null)
    {
        panelLoading.Owl.transform.DOKill();
        panelLoading.PhiThuyen.transform.DOKill();
        panelLoading._slider.DOKill();
        panelLoading.FillFake.GetComponent<Image>().DOKill();

        StopCoroutine(cortinFakeLoading);

        panelLoading._slider.DOValue(1, 1f).OnComplete(()=> {});
        panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1, 1f);
        // This reads the slider before the 1 s tween has moved it; Update rewrites the text every
        // frame.
        panelLoading.textLoading.text = "Loading..."+(int)(panelLoading._slider.value * 100 )+ "%";
        float VecPhiThuyen = panelLoading.PhiThuyen.transform.localPosition.x< 0 ?(panelLoading.PhiThuyen.transform.localPosition.x*(-1)) : panelLoading.PhiThuyen.transform.localPosition.x;
        float VecOwl = panelLoading.Owl.transform.localPosition.x < 0 ? (panelLoading.Owl.transform.localPosition.x * (-1)) : panelLoading.Owl.transform.localPosition.x;
        if (VecOwl > VecPhiThuyen)
        {
            panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 1f).SetEase(curveLui); 
           panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 1f).SetEase(curveLen);
        }
        else
        {
            panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 1f).SetEase(curveLen);
            panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 1f).SetEase(curveLui);
        }
    }
    yield return new WaitForSeconds(1.3f);
    // Only these two part codes send this log report.
    if (HomeManager.instance.part_Code == "L1U01B01P01")
    {
        StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), "", "10"));

    }else if (HomeManager.instance.part_Code == "L1U01B01P02")
    {
        StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), "", "10"));

    }
    gameplayController.CreateListPartGame();
}

/// <summary>
/// Deletes cached video downloads and their keys so a later attempt starts fresh, hides the loading
/// panel, brings back home, shows a localized disconnect popup, and unloads the game scene.
/// </summary>
public void ShowMessageLostInternetConnection()
{
    // A recursive delete removes the cached video folder with all its contents.
    DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/VideoGame");
    if (directoryInfo.Exists)
    {
        directoryInfo.Delete(true);
    }
    HomeManager.instance.keyLoadVideo.Clear();
    panelLoading.gameObject.SetActive(false);

    HomeManager.instance.PanelHome.SetActive(true);

    // The popup is parented under the object tagged PopupRoot and moved last so it draws above its
    // siblings.
    GameObject popUp = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
    popUp.transform.SetAsLastSibling();
    popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
    popUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
    SceneManager.UnloadSceneAsync("Game");
}

    /// <summary>
    /// Shown after a minute at 99%. One callback clears the fetch flag and loads Home, which
    /// replaces all loaded scenes. The other waits 120 s more before giving up.
    /// </summary>
    private void ShowPanelQuitOrContinueWaiting()
    {
        PopupManager.PopUpDialog(
            LeanLocalization.GetTranslationText("common/notification"),
            LeanLocalization.GetTranslationText("message/retryConnection"),
            "",
            LeanLocalization.GetTranslationText("common/close"),
            LeanLocalization.GetTranslationText("common/wait"),
            PopupManager.DialogType.YesNoDialog,
            gameplayController.canvas_2,
            () => {
                loadSingleGame.IsStartGetResourcesGame = false;
                SceneManager.LoadScene("Home");

                },
            () => {
                coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
                
            },
            "");
    }
/// <summary>
/// Update stops this coroutine when loading completes; otherwise it ends in the lost-connection
/// message.
/// </summary>
IEnumerator WaitMoreTimesToLoadResource()
{
    yield return new WaitForSeconds(120f);
    ShowMessageLostInternetConnection();
}

}
