/*
 * Mirrors the avatar, name and score texts already shown on the PanelKetQuaHocTap singleton into
 * this share panel each time it is enabled. The share button logs an analytics event, then
 * requests a share image for the stored user and profile ids, and Callback hands the returned
 * image path to NativeShare as text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelShareKetQuaHocTap : MonoBehaviour
{
    public Image iconAvatar;
    public TMP_Text name;
    public TMP_Text textDiemTuanBaiHoc;
    public TMP_Text textDiemTuanTuVung;
    public TMP_Text textDiemTuanMauCau;
    public TMP_Text textDiemTongBaiHoc;
    public TMP_Text textDiemTongTuVung;
    public TMP_Text textDiemTongMauCau;
    void OnEnable()
    {
        // The avatar is copied only when the source has a sprite, so a missing sprite leaves this
        // panel's current one in place.
        if (PanelKetQuaHocTap.instance.imgAvarta.GetComponent<Image>().sprite != null)
        {
            iconAvatar.sprite = PanelKetQuaHocTap.instance.imgAvarta.GetComponent<Image>().sprite;
        }
        name.text = PanelKetQuaHocTap.instance.textName.text;
        this.textDiemTuanBaiHoc.text = PanelKetQuaHocTap.instance.textDiemTuanBaiHoc.text;
        this.textDiemTuanTuVung.text = PanelKetQuaHocTap.instance.textDiemTuanTuVung.text;
        this.textDiemTuanMauCau.text = PanelKetQuaHocTap.instance.textDiemTuanMauCau.text;
        this.textDiemTongBaiHoc.text = PanelKetQuaHocTap.instance.textDiemTongBaiHoc.text;
        this.textDiemTongTuVung.text = PanelKetQuaHocTap.instance.textDiemTongTuVung.text;
        this.textDiemTongMauCau.text = PanelKetQuaHocTap.instance.textDiemTongMauCau.text;
    }
    public void OnClickKhoeNgay()
    {
       
        // int.Parse and double.Parse throw on non-numeric text, which would end this method before
        // the image request starts.
        UsingFirebaseAnalytic.instance.StatisticalShare(PanelKetQuaHocTap.instance.LevelHienTai.text, int.Parse(PanelKetQuaHocTap.instance.textBaiHocHoanThanh.text), double.Parse(PanelKetQuaHocTap.instance.textDiemTrungBinh.text));
        // Missing ids are sent as "-1", the GetInt default.
        StartCoroutine(APIRequest.instance.ApiGetImageShare(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString(), PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString(), Callback));

        

    }
    private void Callback(bool isSuccess)
    {
        // On success, dataShareImage is read from APIRequest, which the request coroutine is
        // expected to have filled before calling back.
        if (isSuccess)
        {
            var shareObj = new NativeShare();
            shareObj.SetText(APIRequest.instance.dataShareImage.image_path).Share();
        }
        else
        {
            Debug.Log("AAAAAA");
        }
    }
}
