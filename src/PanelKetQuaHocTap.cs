/*
 * Fills a learning-results screen from APIRequest.instance and HomeManager when it starts. Start
 * loads the avatar through LoadImage and then takes one of two paths. With server profile data, it
 * combines HomeManager's local counts with the levelInfos entry for the current idLevel; without
 * it, it uses HomeManager's local counts and points alone. Each nonzero skill score is scaled into
 * a 0–1 slider and labelled by TrinhDo. Update closes the panel on Escape and lets the mouse wheel
 * scroll scrRect.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelKetQuaHocTap : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recently awakened panel, and nothing in this class clears it
    /// when the panel is destroyed.
    /// </summary>
    public static PanelKetQuaHocTap instance;
    public TMP_Text textDiemTuanBaiHoc, textDiemTuanTuVung, textDiemTuanMauCau,
                    textDiemTongBaiHoc, textDiemTongTuVung, textDiemTongMauCau;
    public Text textBaiHocHoanThanh, textDiemTrungBinh;
    public GameObject FillListen, FillSpeak, FillRead, FillWrite;    //Các thanh trạng thái
    public TMP_Text textTrinhDoListen, textTrinhDoSpeak, textTrinhDoRead, textTrinhDoWrite;
    public GameObject imgAvarta;
    public TMP_Text textName;
    public GameObject PanelShare;
    public TMP_Text LevelHienTai;
    public ScrollRect scrRect;
    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadImage(APIRequest.instance.userInfo.users[0].avatar, imgAvarta));
        textName.text = APIRequest.instance.userInfo.users[0].profile_name;
        LevelHienTai.text = "Level " + HomeManager.level;
        if (APIRequest.instance.profileUser.data != null)
        {
            textDiemTuanBaiHoc.text = APIRequest.instance.profileUser.data.lastweekStatistical.lessonFinished.Count.ToString();
            textDiemTuanTuVung.text = APIRequest.instance.profileUser.data.lastweekStatistical.totalWordLearned.ToString();
            textDiemTuanMauCau.text = APIRequest.instance.profileUser.data.lastweekStatistical.totalSentenceLearned.ToString();

            // levelInfos is keyed by the level id converted to a string. A missing key only logs a
            // message, so the total, average and skill fields keep whatever the scene shows.
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey("" + HomeManager.idLevel))
            {
                // Completed lessons add HomeManager's local count to the server's lessonFinished
                // count for this level, while the word and sentence totals come from HomeManager
                // alone.
                textDiemTongBaiHoc.text = "<b>" + (HomeManager.instance.lessonFinished + APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].lessonFinished.Count).ToString() + "</b> Bài học";
                textDiemTongTuVung.text = "<b>" + HomeManager.instance.totalWordLearned + "</b> Từ vựng";
                textDiemTongMauCau.text = "<b>" + HomeManager.instance.totalSentenceLearned + "</b> Mẫu câu";

                textBaiHocHoanThanh.text = (HomeManager.instance.lessonFinished + APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].lessonFinished.Count).ToString();

                float lessonCount = HomeManager.instance.lessonFinished + APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].lessonFinished.Count;
                Debug.Log(lessonCount);
                Debug.Log(HomeManager.instance.pointAvg);
                float average = 0;
                // The average stays 0 when no lessons are done, which avoids dividing by zero. For
                // example, a pointAvg of 17 over 2 lessons gives 8.5, which is then rounded to one
                // decimal for display.
                if (lessonCount != 0)
                {
                    average= HomeManager.instance.pointAvg / lessonCount;
                }

                textDiemTrungBinh.text = System.Math.Round(average, 1).ToString();

                Debug.Log(float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].listen.ToString()));
                // Each skill value is turned into text and parsed as a float. A zero score leaves
                // its slider, child 1 and label untouched. A nonzero score enables child 1, sets
                // the slider to score/100 (72 becomes 0.72) and labels it through TrinhDo.
                if (float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].listen.ToString()) != 0)
                {
                    FillListen.transform.GetChild(1).gameObject.SetActive(true);
                    FillListen.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].listen.ToString()) / 100;
                    TrinhDo(FillListen.GetComponent<Slider>().value, textTrinhDoListen);
                }

                if (float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].speak.ToString()) != 0)
                {
                    FillSpeak.transform.GetChild(1).gameObject.SetActive(true);
                    FillSpeak.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].speak.ToString()) / 100;
                    TrinhDo(FillSpeak.GetComponent<Slider>().value, textTrinhDoSpeak);
                }

                if (float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].read.ToString()) != 0)
                {
                    FillRead.transform.GetChild(1).gameObject.SetActive(true);
                    FillRead.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].read.ToString()) / 100;
                    TrinhDo(FillRead.GetComponent<Slider>().value, textTrinhDoRead);
                }

                if (float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].write.ToString()) != 0)
                {
                    FillWrite.transform.GetChild(1).gameObject.SetActive(true);
                    FillWrite.GetComponent<Slider>().value = float.Parse(APIRequest.instance.profileUser.data.levelInfos["" + HomeManager.idLevel].write.ToString()) / 100;
                    TrinhDo(FillWrite.GetComponent<Slider>().value, textTrinhDoWrite);
                }
            }
            else
            {
                Debug.Log("DIREC KEY KHONG HOP LE");
            }

        }
        else
        {

            // Without server data, the weekly figures show 0 and everything else comes from
            // HomeManager's local totals and points.
            textDiemTuanBaiHoc.text = "0";
            textDiemTuanTuVung.text = "0";
            textDiemTuanMauCau.text = "0";

            textDiemTongBaiHoc.text = "<b>" + (HomeManager.instance.lessonFinished).ToString() + "</b> Bài học";
            textDiemTongTuVung.text = "<b>" + HomeManager.instance.totalWordLearned + "</b> Từ vựng";
            textDiemTongMauCau.text = "<b>" + HomeManager.instance.totalSentenceLearned + "</b> Mẫu câu";

            textBaiHocHoanThanh.text = (HomeManager.instance.lessonFinished).ToString();

            float lessonFinish = HomeManager.instance.lessonFinished;
            float average = 0;
            if (lessonFinish != 0)
            {
                average = HomeManager.instance.pointAvg / lessonFinish;
                Debug.Log(average);
            }

            textDiemTrungBinh.text = System.Math.Round(average, 1).ToString();

            // Applies the same zero-skip and /100 scaling as the server path, this time using
            // HomeManager's point fields.
            if (HomeManager.instance.pointListen != 0)
            {
                FillListen.transform.GetChild(1).gameObject.SetActive(true);
                FillListen.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointListen.ToString()) / 100;
                TrinhDo(FillListen.GetComponent<Slider>().value, textTrinhDoListen);
            }

            if (HomeManager.instance.pointSpeak != 0)
            {
                FillSpeak.transform.GetChild(1).gameObject.SetActive(true);
                FillSpeak.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointSpeak.ToString()) / 100;
                TrinhDo(FillSpeak.GetComponent<Slider>().value, textTrinhDoSpeak);
            }

            if (HomeManager.instance.pointReads != 0)
            {
                FillRead.transform.GetChild(1).gameObject.SetActive(true);
                FillRead.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointReads.ToString()) / 100;
                TrinhDo(FillRead.GetComponent<Slider>().value, textTrinhDoRead);
            }

            if (HomeManager.instance.pointWrite != 0)
            {
                FillWrite.transform.GetChild(1).gameObject.SetActive(true);
                FillWrite.GetComponent<Slider>().value = float.Parse(HomeManager.instance.pointWrite.ToString()) / 100;
                TrinhDo(FillWrite.GetComponent<Slider>().value, textTrinhDoWrite);
            }
        }
    }

    public void OnClickShareTrinhDo()
    {
        PanelShare.SetActive(true);
    }

    //0 -0.4 can cai tien  0.4 - 0.6 tot*/ 0.6 - 0.85 rat tot / 0.85 - > xuat sac
    public void TrinhDo(float score, TMP_Text textTrinhDo)
    {
        Debug.Log("FILLSCORE" + score);
        textTrinhDo.gameObject.SetActive(true);
        // The lower bounds are inclusive, so a score of exactly 0.6 gets the third label and
        // exactly 0.85 the last. The label object is activated before its text is chosen.
        if (score < 0.4f)
        {
            textTrinhDo.text = "Cần cải thiện";
        }
        else if (0.4f <= score && score < 0.6f)
        {
            textTrinhDo.text = "Tốt";
        }
        else if (0.6f <= score && score < 0.85f)
        {
            textTrinhDo.text = "Rất tốt";
        }
        else
        {
            textTrinhDo.text = "Xuất sắc";
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Escape removes the panel the same way OnClickBack does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Destroy(gameObject);
        }

        // Each frame with wheel input moves the scroll position by 0.02 of the normalized range,
        // up for a positive delta and down for a negative one.
        if (Input.mouseScrollDelta.y > 0)
        {
            scrRect.verticalNormalizedPosition += 0.02f;
        }
        if (Input.mouseScrollDelta.y < 0)
        {
            scrRect.verticalNormalizedPosition -= 0.02f;
        }
    }
    public void OnClickKetNoiGiaVien()
    {
        HomeManager.instance.KetNoiGiaoVien();
    }
    public void OnClickBack()
    {
        Destroy(gameObject);
    }
    IEnumerator LoadImage(string urlImg, GameObject imageObject)
    {
        if (!urlImg.Contains("https://"))
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }

        using (WWW www = new WWW(urlImg))
        {
            yield return www;
            // On a download error the coroutine stops, and the image keeps its current sprite.
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }
            // The 1x1 texture is resized by LoadImageIntoTexture to the downloaded image. The
            // sprite then covers the whole texture with a centred pivot.
            Texture2D texture = new Texture2D(1, 1);
            www.LoadImageIntoTexture(texture);
            Debug.Log(urlImg);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
            imageObject.GetComponent<Image>().sprite = sprite;
            sprite = null;
            texture = null;
        }
    }
}
