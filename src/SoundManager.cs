using System.Collections.Generic;
using Lean.Localization;
using UnityEngine;

/// <summary>
/// Plays effects and background music across scenes. The voice-line fields hold the names of
/// the clips that PlayFxSound takes; voice lines are spoken in the current language and come from
/// Resources/Sounds/&lt;Language&gt;/, other effects from Resources/Sounds/.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource fxSource;
    public AudioSource musicSource;

    public string BM_MO_KHOA_BAI_HOC = "bm_mo_khoa_bai_hoc";
    public string HOC_NHANH_QUA = "hoc_nhanh_qua";
    public string KHOA_BAI_HOC = "khoa_bai_hoc";
    public string BM_CAI_DAT_QUYEN = "bm_cai_dat_quyen";
    public string CHON_STICKER_YT = "chon_sticker_yt";
    public string SIEU_TAP_STICKER = "sieu_tap_sticker";
    public string NHAP_SDT = "nhap_sdt";

    // The current language's voice lines by name.
    private readonly Dictionary<string, AudioClip> voices = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        // One copy lives for the whole run; a later one from a reloaded scene removes itself.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs again when the object is switched off and on after a language change, so the voice
    /// lines follow the new language; the background music starts again as an enabled source does.
    /// </summary>
    private void OnEnable()
    {
        voices.Clear();
        foreach (string name in new[] { BM_MO_KHOA_BAI_HOC, HOC_NHANH_QUA, KHOA_BAI_HOC, BM_CAI_DAT_QUYEN, CHON_STICKER_YT, SIEU_TAP_STICKER, NHAP_SDT })
        {
            AudioClip clip = Resources.Load<AudioClip>("Sounds/" + LeanLocalization.CurrentLanguage + "/" + name);
            if (clip != null)
            {
                voices[name] = clip;
            }
        }
        if (musicSource.clip != null)
        {
            musicSource.Play();
        }
    }

    public void PlayFxSound(string name)
    {
        if (!voices.TryGetValue(name, out AudioClip clip))
        {
            clip = Resources.Load<AudioClip>("Sounds/" + name);
        }
        if (clip == null)
        {
            Debug.Log("Sound not found: " + name);
            return;
        }
        fxSource.clip = clip;
        fxSource.Play();
    }

    public void StopfxSource()
    {
        fxSource.Stop();
    }

    public void StopFxAndMusic()
    {
        fxSource.Stop();
        musicSource.Stop();
    }

    public void PauseIsPlayMusicBackGround(bool isPause)
    {
        if (isPause)
        {
            musicSource.Pause();
        }
        else
        {
            musicSource.UnPause();
        }
    }

    public void PauseFxAndMusic()
    {
        fxSource.Pause();
        musicSource.Pause();
    }

    public void PlayFxAndMusic()
    {
        fxSource.UnPause();
        musicSource.UnPause();
    }
}
