/*
 * Language picker panel built on Lean Localization. Awake copies the active language into a static
 * field, and Start switches on the matching toggle. SetCurrentLanguage stores a choice and
 * SetLanguageByString applies it. Applying saves the language through FileBasedPrefs, sets a flag
 * if the splash scene is loaded, restarts the SoundManager object and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lean.Localization;

public class LanguagesController : MonoBehaviour
{
    [SerializeField] private static string currentLanguage = "";
    public enum Language { Vietnamese, English};
    public Toggle toggle_VN = default;
    public Toggle toggle_EN = default;

    private void Awake()
    {
        currentLanguage = LeanLocalization.CurrentLanguage;
    }
    // Start is called before the first frame update
    void Start()
    {
        SetBeginLanguage();
    }

    public void SetCurrentLanguage(string language)
    {
        currentLanguage = language;
    }

    public void SetLanguageByString()
    {
        // The comparison ignores case, so "english" against "English" leaves the language
        // unchanged.
        if(!currentLanguage.ToLower().Equals(LeanLocalization.CurrentLanguage.ToLower()))
        {
            LeanLocalization.CurrentLanguage = currentLanguage;
        }
        if (SceneManager.GetSceneByName("SplashScene").isLoaded)
        {
            SplashSceneVariables.isSetLanguage = true;
        }
        FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, LeanLocalization.CurrentLanguage);

        // Turning the object off and on again makes its disable and enable handlers run once more.
        SoundManager.instance.gameObject.SetActive(false);
        SoundManager.instance.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    public void SetBeginLanguage()
    {
        // Any other value, including the empty initial string, turns on the English toggle.
        switch (currentLanguage)
        {
            case "Vietnamese":
                toggle_VN.isOn = true;
                break;
            case "English":
                toggle_EN.isOn = true;
                break;
            default:
                toggle_EN.isOn = true;
                break;
        }
    }
}
