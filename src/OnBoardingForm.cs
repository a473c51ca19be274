/*
 * Drives a horizontally snapping onboarding carousel and keeps its buttons and analytics in step
 * with the current page. The next-button and drag handlers both refresh the buttons and report the
 * page as a one-based step label. On start, a failed token validation flag sends the carousel
 * straight to the final page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityWebGLSpeechDetection;


public class OnBoardingForm : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static OnBoardingForm instance;
    public HorizontalScrollSnap HScr;
    public GameObject btnHocThuMienPhi;
    public GameObject btnLogin;
    public GameObject btnTiepTheo;
    private ISpeechDetectionPlugin _mSpeechDetectionPlugin;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        OnFailedValidateToken();
    }
    public void TiepTheo()
    {
        HScr.NextScreen();
        HideOrShowBtn();
        // CurrentPage is zero-based, so moving from page 0 to page 1 reports "step2".
        string stepString = "step" + (HScr.CurrentPage + 1);
        UsingFirebaseAnalytic.instance.OnboardingView(stepString);
    }
    /// <summary>
    /// Unlike TiepTheo it does not move the page, so it relies on the page having already changed,
    /// for example after a drag.
    /// </summary>
    public void DragTiepTheo()
    {
        HideOrShowBtn();
        string stepString = "step" + (HScr.CurrentPage + 1);
        UsingFirebaseAnalytic.instance.OnboardingView(stepString);
    }
    System.Collections.IEnumerator InitSpeech()
    {
        if (_mSpeechDetectionPlugin == null)
        {
            _mSpeechDetectionPlugin = ProxySpeechDetectionPlugin.GetInstance();
        }
        _mSpeechDetectionPlugin.ManagementLaunchProxy();

        System.Diagnostics.Process.Start("CHROME.EXE", "http://localhost:5000");
        if (_mSpeechDetectionPlugin == null)
        {
            Debug.LogError("WebGL Speech khong duoc set");
            yield break;
        }
        while (!_mSpeechDetectionPlugin.IsAvailable())
        {
            yield return null;
        }
        _mSpeechDetectionPlugin.SetLanguage("en-US");
        Debug.Log("set speech DONE");
    }
    void OnFailedValidateToken()
    {
        if (APIRequest.instance.isFailedValidateToken)
        {
            // _screens - 1 is the last page index, for example 4 with five screens, which is where
            // the login buttons appear.
            HScr.ChangePage(HScr._screens - 1);
            HideOrShowBtn();
        }

    }
    void HideOrShowBtn()
    {
        // Only the last page shows the free-trial and login buttons; every other page shows only
        // the next button.
        if (HScr.CurrentPage == HScr._screens - 1)
        {
            btnHocThuMienPhi.SetActive(true);
            btnLogin.SetActive(true);
            btnTiepTheo.SetActive(false);

        }
        else
        {
            btnHocThuMienPhi.SetActive(false);
            btnLogin.SetActive(false);
            btnTiepTheo.SetActive(true);
        }
    }
}
