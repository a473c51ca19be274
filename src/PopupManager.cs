/*
 * Provides one shared dialog that shows either a one-button or a two-button message and runs the
 * caller's callback for the answer. Instance finds an existing PopupManager, or else instantiates
 * the "PopupManager" resource under the object tagged PopupRoot, and Awake destroys extra copies.
 * PopUpDialog fills the labels and texts, stores the callbacks and can move the background under a
 * caller's transform. DismissDialog hides everything through HideAll, which puts the background
 * back under this object, and then calls the stored callback. The static showingDialog records
 * whether a dialog is open.
 */
using TMPro;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    private static PopupManager _instance;
    public static PopupManager Instance
    {
        get
        {
            // Once isShuttingDown is set on quit, no new object is found or created while the
            // application is closing.
            if (_instance == null && !isShuttingDown)
            {
                _instance = FindObjectOfType<PopupManager>();
                if (!_instance)
                {
                    // The scene must contain an object tagged PopupRoot to give the new dialog a
                    // parent.
                    GameObject go = Instantiate(Resources.Load("PopupManager"), GameObject.FindGameObjectWithTag("PopupRoot").transform) as GameObject;
                    go.name = "PopupManager";
                    _instance = go.GetComponent<PopupManager>();
                }
            }
            return _instance;
        }
    }

    public static bool isShuttingDown = false;

    public GameObject okDialogObject;
    public TMP_Text okLabel;
    public GameObject yesNoDialogObject;
    public TMP_Text yesLabel, noLabel;

    public TMP_Text[] dialogText;
    public TMP_Text[] dialogTitle;
    public GameObject background;
    public delegate void dialogAnswer();
    /// <summary>
    /// These hold only the latest dialog's callbacks, and each PopUpDialog call overwrites both,
    /// even with null.
    /// </summary>
    public dialogAnswer okAnswer, noAnswer;
    public static bool showingDialog;

    public GameObject FailImg;
    public GameObject TrueImg;

    public enum DialogType
    {
        OkDialog,
        YesNoDialog
    };

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// _okText applies only to OkDialog, and _yesText and _noText apply only to YesNoDialog.
    /// ImgDialog "Fail" or "True" picks the icon, and any other value leaves both icons as they
    /// were.
    /// </summary>
    public static void PopUpDialog(string _title, string _text, string _okText = "OK", string _yesText = "Yes", string _noText = "No",
        DialogType _desiredDialog = DialogType.OkDialog, Transform parent = null, dialogAnswer _dialogAnswer = null, dialogAnswer _dialogNegativeAnswer = null,string ImgDialog="")
    {
        if (parent)
        {
            // The background is moved under the caller's transform until the dialog closes.
            Instance.background.transform.SetParent(parent);
        }

        // Moving the background to last sibling draws it above the other children of its current
        // parent.
        Instance.background.transform.SetAsLastSibling();
        Instance.background.SetActive(true);

        // If a dialog is already open, the new call replaces it, and its yes/no panel is hidden
        // first.
        if (showingDialog)
        {
            Instance.yesNoDialogObject.SetActive(false);
        }

        showingDialog = true;
        switch (_desiredDialog)
        {
            case DialogType.OkDialog:
                Instance.okLabel.text = _okText;
                Instance.okDialogObject.SetActive(true);
                Instance.yesNoDialogObject.SetActive(false);
                if (ImgDialog == "Fail")
                {
                    Instance.FailImg.SetActive(true);
                    Instance.TrueImg.SetActive(false);
                }
                else if (ImgDialog == "True")
                {
                    Instance.TrueImg.SetActive(true);
                    Instance.FailImg.SetActive(false);
                }

                break;
            case DialogType.YesNoDialog:
                Instance.yesLabel.text = _yesText;
                Instance.noLabel.text = _noText;
                Instance.okDialogObject.SetActive(false);
                Instance.yesNoDialogObject.SetActive(true);
                break;
            default:
                break;
        }

        // Every entry gets the same body text, and the same holds for titles below.
        foreach (TMP_Text item in Instance.dialogText)
        {
            item.text = _text;
        }
        foreach (TMP_Text item in Instance.dialogTitle)
        {
            item.text = _title;
        }

        Instance.okAnswer = _dialogAnswer;
         Instance.noAnswer = _dialogNegativeAnswer;
    }

    public void DismissDialog(bool _answer)
    {
        // Hiding comes before the callback, so a callback that opens another dialog is not closed
        // straight afterwards.
        HideAll();
        if (_answer)
        {
            if (okAnswer != null)
            {
                okAnswer();
            }
        }
        else
        {
            if (Instance.noAnswer == null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                noAnswer();
            }
        }
    }

    public void HideAll()
    {
        okDialogObject.SetActive(false);
        yesNoDialogObject.SetActive(false);
        background.SetActive(false);
        // The background goes back under this object, undoing any parent that PopUpDialog set.
        background.transform.SetParent(transform);
        showingDialog = false;
    }
}
