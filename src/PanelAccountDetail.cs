/*
 * Runs the account panel. Start fills the name, id and VIP-day texts from
 * APIRequest.instance.userInfo. It toggles the VIP and new-notification icons on the
 * PanelUnitIconsController found in Awake. It hides the notification and activation-code buttons
 * when the language is English or HomeManager is in review mode. Each click handler either opens a
 * prefab as a child of this panel or hands off to HomeManager, and the static instance points to
 * the most recently awakened panel.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelAccountDetail : MonoBehaviour
{
    public Image avatar;
    public TMP_Text nameText;
    public TMP_Text idText;
    public TMP_Text daysVipText;
    public GameObject PanelDangKyMuaPrefab;
    public GameObject PanelDangKyMuaPrefabIsReview;
    public GameObject NhapMaKichHoatPrefab;
    public GameObject KetQuaHocTapPrefab;
    public GameObject profilePrefab;
    public GameObject userConfigPrefab;
    public GameObject notifyPanelPrefab;
    public static PanelAccountDetail instance;
    public GameObject BtnNotify;
    public GameObject btnActiveCode;
    public GameObject btnNhapMaKichHoat;
    public GameObject btnThongTinNguoiHoc;
    /// <summary>
    /// Looked up in Awake on this object or its parents; Start calls it, so the panel has to sit
    /// under a PanelUnitIconsController.
    /// </summary>
    private PanelUnitIconsController iconsController;
    public GameObject ButtonDangKyMua;

    private void Awake()
    {
        instance = this;
        iconsController = GetComponentInParent<PanelUnitIconsController>();
    }

    // Start is called before the first frame update
    void Start()
    {
        MainInfo userInfo = APIRequest.instance.userInfo.info;

        if (userInfo.days_vip > 0)
        {
            iconsController.ShowHideIconVip(true);
        }

        if (APIRequest.instance.notifyCounter > 0)
        {
            iconsController.ShowNewNotify(true);
        }

        Initialize(userInfo.full_name, userInfo.id.ToString(), userInfo.days_vip.ToString());

        if (LeanLocalization.CurrentLanguage.Equals("English") || HomeManager.instance.isReview)
        {
            BtnNotify.SetActive(false);
            btnActiveCode.SetActive(false);
        }
        else
        {
            BtnNotify.SetActive(true);
            btnActiveCode.SetActive(true);
        }

        // The purchase button opens the shop with isBackHome false and tags analytics with the
        // HomeScreen channel.
        ButtonDangKyMua.GetComponent<Button>().onClick.AddListener(() => OnClickDangKyMua(false, "HomeScreen"));
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(gameObject.transform.childCount);
            // Back acts only when the panel has exactly 9 children. Prefabs opened by this panel's
            // handlers become extra children, so while one is open the count differs and Escape is
            // ignored here.
            if (gameObject.transform.childCount == 9)
            {
                HomeManager.instance.OnClickBackInfoParent();
            }
        }
    }

    public void Initialize(string _name, string _id, string _daysVip)
    {
        // A null or empty name falls back to a localized placeholder. The days text is the number
        // followed directly by the localized suffix, for example "5" plus the suffix.
        if (!string.IsNullOrEmpty(_name))
            nameText.text = _name;
        else nameText.text = LeanLocalization.GetTranslationText("settings/parentsName");

        idText.text = _id;
        daysVipText.text = _daysVip + LeanLocalization.GetTranslationText("user/VIPdays");
    }
    public void OnClickDangKyMua(bool isBackHome, string chanel)
    {
        // Review mode or English opens the review variant and logs IAP; any other case opens the
        // other prefab and logs COD. Both set isBackHome and log checkout step 1.
        if (HomeManager.instance.isReview || LeanLocalization.CurrentLanguage == "English")
        {
            Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
            HomeManager.instance.isBackHome = isBackHome;
            UsingFirebaseAnalytic.instance.IAP(chanel);
        }
        else
        {
            Instantiate(PanelDangKyMuaPrefab, gameObject.transform);
            HomeManager.instance.isBackHome = isBackHome;
            UsingFirebaseAnalytic.instance.COD(chanel);
        }
        UsingFirebaseAnalytic.instance.BeginCheckoutStep_1();
    }
    public void OnclikNhapMaKichHoat()
    {
        Instantiate(NhapMaKichHoatPrefab, gameObject.transform);
    }
    public void OnClickKetQuaHocTap()
    {
        HomeManager.instance.OpenLearningOutcomeStatements();
    }
    public void OnClickShowProfile()
    {
        Instantiate(profilePrefab, gameObject.transform);
    }
    public void OnClickUserConfig()
    {
        Instantiate(userConfigPrefab, gameObject.transform);
    }
    public void ShowDirectUserConfig()
    {
        // Opens the config form and switches it straight to its user-info view.
        Instantiate(userConfigPrefab, gameObject.transform).GetComponent<UserConfigForm>().ShowUserInfo();
    }
    public void OnClickGiaoVienPhuDao()
    {
        // In English this only shows an unavailable-feature dialog and returns before
        // KetNoiGiaoVien is called.
        if (LeanLocalization.CurrentLanguage.Equals("English"))
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                       LeanLocalization.GetTranslationText("feature/unavailable"),
                                       LeanLocalization.GetTranslationText("common/close"),
                                      "", "", PopupManager.DialogType.OkDialog,
                                      null,
                                      () =>
                                      {
                                      },
                                      null, "");
            return;
        }

        HomeManager.instance.KetNoiGiaoVien();
    }
    public void OnClickNotifyBtn()
    {
        Instantiate(notifyPanelPrefab, gameObject.transform);
    }

    public void OnClickCauHoiThuongGap()
    {
        HomeManager.instance.CauHoiThuongGap();
    }
}
