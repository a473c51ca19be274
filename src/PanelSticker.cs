/*
 * Plays the sticker sound when the panel is enabled, only on a VIP day once the trial unit is
 * completed.
 */
using UnityEngine;

public class PanelSticker : MonoBehaviour
{
    public GameObject ListStickerFake;

    void Start()
    {

    }
    void Update()
    {

    }
    private void OnEnable()
    {
        if (HomeManager.instance.checkVipDay && PlayerPrefs.GetInt("CompleteUnitTrial") == 1)
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.SIEU_TAP_STICKER);
        }
    }
}
