/*
 * Shows a two-step intro. OnEnable swaps in the English step images when that language is active,
 * the first button hides step1 and shows step2, and the second button starts loading the first
 * lesson of HomeManager.listLesson.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PanelIntro : MonoBehaviour
{
    public GameObject step1, step2;
    public Sprite step1_Sprite, step2_Sprite;
    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnEnable()
    {
        Debug.Log(LeanLocalization.CurrentLanguage);
        // Only the exact name "English" swaps the sprites; any other language keeps the images set
        // in the scene.
        if (LeanLocalization.CurrentLanguage.Equals("English"))
        {
            step1.GetComponent<Image>().sprite = step1_Sprite;
            step2.GetComponent<Image>().sprite = step2_Sprite;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnclickStep1()
    {
        step1.SetActive(false);
        step2.SetActive(true);
    }

    public void OnClickStep2()
    {
        HomeManager.instance.Loadding1.SetActive(true);
        // Requests the parts of listLesson[0] and stores that entry's level, lesson and unit ids
        // in HomeManager's static fields.
        HomeManager.instance.CallApiListPart(HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLesson, HomeManager.instance.CallbackListPart);
        HomeManager.idLevel = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLevel;
        HomeManager.idLesson = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLesson;
        HomeManager.idUnit = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idUnit;
    }
}
