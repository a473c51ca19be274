/*
 * Plays a timed bird tween sequence when the scene starts. It then switches to landscape-left,
 * waits until the screen reports that orientation, and loads the scene named by the static
 * nextScene, which must be set beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowLoadingController : MonoBehaviour
{
    public GameObject Bird;
    public Transform PointCheckBot;
    public Transform PointCheckLeft;
    public Transform PointCheckRight;
    public FullScreen fullScreen;
    public static string nextScene = "";

    // Start is called before the first frame update
    private IEnumerator Start()
    {
        // Resetting the time scale lets WaitForSeconds and the scaled-time tweens run even if it
        // was left at zero.
        Time.timeScale = 1;
        yield return StartCoroutine(ShowBirdAnimation());
    }

    private IEnumerator ShowBirdAnimation()
    {
        Bird.SetActive(true);
        Bird.transform.position = PointCheckBot.position;
        Bird.transform.DOLocalRotate(Vector3.zero, 0f);
        Bird.transform.DOLocalMove(Vector3.zero, 0.35f);
        // This 0.45 s wait outlasts the 0.35 s move by 0.1 s, so the rotation starts after the
        // bird arrives.
        yield return new WaitForSeconds(0.45f);
        Bird.transform.DOLocalRotate(new Vector3(0, 0, 90f), 0.2f)
            .OnComplete(() => { Bird.transform.DOLocalMove(PointCheckLeft.localPosition, 0.65f); });
        // 0.8 s covers the 0.2 s rotation but not all of the 0.65 s move (0.85 s in total), so the
        // bird is hidden just before reaching the left point.
        yield return new WaitForSeconds(0.8f);
        Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        fullScreen.ShowLandScapeLeft(false);
        yield return new WaitUntil(() => Screen.orientation == ScreenOrientation.LandscapeLeft);
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene(nextScene);
    }
}
