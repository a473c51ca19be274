/*
 * Plays a sticker reward animation and then hands control back to HomeManager. Start runs
 * DelayTime, which either spawns StickerPrefab with HomeManager's sticker URL or fills ImageFake
 * with a gender-based sprite, in some cases only after the player picks a gender through
 * ChooseCharacterSticker. Both paths run the same box animation, inline or through DelayTime2, and
 * end with pSticker bobbing. A click then runs DelayTime1, which flies the sticker into
 * btnSticker, notifies HomeManager and destroys the panel. pSticker is the handle every coroutine
 * animates, so it must be assigned before DelayTime2 or DelayTime1 runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelAddSticker : MonoBehaviour
{
    public GameObject Nap, HopQua, StickerPrefab, HopParrent;

    private GameObject pSticker;

    public GameObject btnSticker;
    public Sprite[] listGirl, listBoy;

    public GameObject GroupChon1, ImageFake;
    public GameObject ChosseGril;
    public GameObject ChosseBoy;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DelayTime());
    }

    // Update is called once per frame
    void Update()
    {

    }


    IEnumerator DelayTime()
    {
        Debug.Log("INDEX STICKERFAKE:" + HomeManager.indexStickerFake);
        // The spawned-sticker path is taken when indexStickerFake is above 2 or level is above 1;
        // for example, index 1 at level 1 falls through to the ImageFake branch.
        if (HomeManager.indexStickerFake > 2 || HomeManager.level > 1)
        {
            HopQua.SetActive(true);
            btnSticker.SetActive(true);
            pSticker = Instantiate(StickerPrefab, HopParrent.transform);
            pSticker.GetComponent<Sticker1>().urlImg = HomeManager.instance.urlSticker;
            SoundManager.instance.PlayFxSound("zoom_in_sfx");
            // HopQua bounces to full scale over 1s, and the 1.5s wait lets it settle. The
            // AudioSource is turned down to 0.3 while the gift sound plays and is set back to 1
            // only after the sticker has risen.
            HopQua.transform.DOScale(1, 1).SetEase(Ease.OutBounce);
            yield return new WaitForSeconds(1.5f);
            gameObject.GetComponent<AudioSource>().volume = 0.3f;
            SoundManager.instance.PlayFxSound("open_gift");
            // Makes five 0.1s tilts alternating between +5° and -5° on Z, then returns to 0. Each
            // tilt is followed by a 0.1s wait, so one rotation finishes before the next begins.
            HopQua.transform.DORotate(new Vector3(0f, 0f, 5f), 0.1f);
            yield return new WaitForSeconds(0.1f);
            HopQua.transform.DORotate(new Vector3(0f, 0f, -5f), 0.1f);
            yield return new WaitForSeconds(0.1f);
            HopQua.transform.DORotate(new Vector3(0f, 0f, 5f), 0.1f);
            yield return new WaitForSeconds(0.1f);
            HopQua.transform.DORotate(new Vector3(0f, 0f, -5f), 0.1f);
            yield return new WaitForSeconds(0.1f);
            HopQua.transform.DORotate(new Vector3(0f, 0f, 5f), 0.1f);
            yield return new WaitForSeconds(0.1f);
            HopQua.transform.DORotate(new Vector3(0f, 0f, 0f), 0.1f);
            yield return new WaitForSeconds(0.5f);
            // Nap moves to world Y 10 over 0.5s and is hidden after 1s. The sticker then rises to
            // world Y 1.5 over 1.5s.
            Nap.transform.DOMoveY(10, 0.5f);
            yield return new WaitForSeconds(1);
            Nap.SetActive(false);
            pSticker.transform.DOMoveY(1.5f, 1.5f);
            yield return new WaitForSeconds(2);
            gameObject.GetComponent<AudioSource>().volume = 1;
            // Starts an endless yoyo between the reached height and Y 1.6 every 0.5s, and
            // DelayTime1 has to kill it before moving the sticker.
            pSticker.transform.DOMoveY(1.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);

            pSticker.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickSticker();
            });
            pSticker.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            ImageFake.SetActive(true);
            // An indexStickerFake below 1 only shows the choice group and stops here;
            // ChooseCharacterSticker picks the flow up once a choice is made.
            if (HomeManager.indexStickerFake < 1)
            {
                SoundManager.instance.PlayFxSound(SoundManager.instance.CHON_STICKER_YT);
                GroupChon1.SetActive(true);
            }
            else
            {
                GroupChon1.SetActive(false);
                btnSticker.SetActive(true);
                HopQua.SetActive(true);
                // A stored gender of "0", which is also the default when nothing is saved, picks
                // listGirl, and any other value picks listBoy. The index here is between 1 and 2,
                // so each array needs at least index plus one entries.
                if (PlayerPrefs.GetString("Gender", "0") == "0")
                {
                    ImageFake.GetComponent<Image>().sprite = listGirl[HomeManager.indexStickerFake];
                }
                else
                {
                    ImageFake.GetComponent<Image>().sprite = listBoy[HomeManager.indexStickerFake];
                    Debug.Log("ShowListGirl");
                }
                // ImageFake becomes pSticker, so DelayTime2 and DelayTime1 animate the scene image
                // instead of a spawned prefab.
                pSticker = ImageFake;

                pSticker.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickSticker();
                });
                StartCoroutine(DelayTime2());
            }
        }
    }

    /// <summary>
    /// Runs the same box-opening timeline as the spawned path in DelayTime but adds no click
    /// handler, so callers attach one before starting it.
    /// </summary>
    IEnumerator DelayTime2()
    {

        HopQua.transform.DOScale(1, 1).SetEase(Ease.OutBounce);
        yield return new WaitForSeconds(1.5f);
        gameObject.GetComponent<AudioSource>().volume = 0.3f;
        SoundManager.instance.PlayFxSound("open_gift");
        HopQua.transform.DORotate(new Vector3(0f, 0f, 5f), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0f, 0f, -5f), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0f, 0f, 5f), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0f, 0f, -5f), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0f, 0f, 5f), 0.1f);
        yield return new WaitForSeconds(0.1f);
        HopQua.transform.DORotate(new Vector3(0f, 0f, 0f), 0.1f);
        yield return new WaitForSeconds(0.5f);
        Nap.transform.DOMoveY(10, 0.5f);
        yield return new WaitForSeconds(1);
        Nap.SetActive(false);
        pSticker.transform.DOMoveY(1.5f, 1.5f);
        yield return new WaitForSeconds(2);
        gameObject.GetComponent<AudioSource>().volume = 1;
        pSticker.transform.DOMoveY(1.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        pSticker.transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// A choose value of 0 selects girl sprites and saves gender 0; any other value selects boy
    /// sprites and saves 1, which matches the "0" check in DelayTime.
    /// </summary>
    public void ChooseCharacterSticker(int choose)
    {
        btnSticker.SetActive(true);
        HopQua.SetActive(true);

        if (choose == 0)
        {
            UpdateGender(0);
            ImageFake.GetComponent<Image>().sprite = listGirl[HomeManager.indexStickerFake];
        }
        else
        {
            UpdateGender(1);
            ImageFake.GetComponent<Image>().sprite = listBoy[HomeManager.indexStickerFake];
        }

        pSticker = ImageFake;

        pSticker.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickSticker();
        });
        GroupChon1.SetActive(false);
        StartCoroutine(DelayTime2());
    }


    /// <summary>
    /// Writes the gender to PlayerPrefs before the request, so later runs see it even if the server
    /// update fails. The request resends users[0]'s current name and birthday together with the new
    /// gender.
    /// </summary>
    public void UpdateGender(int choose)
    {
        int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        //Update Gender vô máy trước
        PlayerPrefs.SetString("Gender", choose.ToString());

        StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name, APIRequest.instance.userInfo.users[0].birthday, choose, new byte[0], profileId, token, Callbackgender));
    }

    /// <summary>
    /// The server result is only logged, and the local PlayerPrefs value is kept either way.
    /// </summary>
    public void Callbackgender(bool isSuccess, string message)
    {
        if (isSuccess)
        {
            Debug.Log("UPDATE THANH CONG GENDER");
        }
        else
        {
            Debug.Log("UPDATE KHONG THANH CONG GENDER");
        }
    }

    public void OnClickSticker()
    {
        StartCoroutine(DelayTime1());
    }

    IEnumerator DelayTime1()
    {
        // Killing the transform's tweens first stops the endless yoyo, which would otherwise fight
        // the move. The sticker then flies to btnSticker over 1s while spinning 180° every 0.1s
        // and shrinking to 0. After 1.5s the panel shrinks over 0.5s, HomeManager is notified, and
        // the panel destroys itself.
        DOTween.Kill(pSticker.transform);
        pSticker.transform.GetChild(0).gameObject.SetActive(false);
        pSticker.transform.DOMove(btnSticker.transform.position, 1);
        pSticker.transform.DORotate(new Vector3(0, 0, 180), 0.1f).SetLoops(-1, LoopType.Incremental);
        pSticker.transform.DOScale(0, 1);
        yield return new WaitForSeconds(1.5f);
        gameObject.transform.DOScale(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        HomeManager.instance.OnClickButtonSticker();
        Destroy(gameObject);
    }
}
