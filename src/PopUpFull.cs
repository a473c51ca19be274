/*
 * Full-screen popup that shows the English sprite when Lean Localization's current language is
 * English. The link button tags the banner source, starts HomeManager's delayed parent-info click,
 * and half a second later hides this object's image and its first two children without destroying
 * it; the close button destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpFull : MonoBehaviour
{
    public Image popUpVn;
    public Sprite PopupEn;

    // Start is called before the first frame update
    void Start()
    {
        if (Lean.Localization.LeanLocalization.CurrentLanguage.Equals("English")) {
            popUpVn.sprite = PopupEn;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
      
    }

    public void OnClickLink() {
        APIRequest.source_banner = "PoupFull";
        StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1, "ClickPopUpFull", false));
        StartCoroutine(DelayTime());
    }

    public void OnClickDestroy() {
        Destroy(gameObject);
    }

    IEnumerator DelayTime() {
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<Image>().enabled = false;
        // GetChild(0) and GetChild(1) assume the popup has at least two children.
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
        gameObject.transform.GetChild(1).gameObject.SetActive(false);
    }
}
