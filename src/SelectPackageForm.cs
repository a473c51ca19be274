/*
 * Handles clicks on the package selection screen. One handler sets the shared static
 * APIRequest.source_banner before spawning the registration panel as a child of this object. The
 * other two open fixed external links.
 */
using UnityEngine;

public class SelectPackageForm : MonoBehaviour
{
    public GameObject PanelDangKyMuaPrefab;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClickDangKyMua()
    {
        APIRequest.source_banner = "onboarding";
        GameObject panel_regist = Instantiate(PanelDangKyMuaPrefab, this.gameObject.transform);
    }

    public void OnClickZalo()
    {
        Application.OpenURL("https://zalo.me/0000000000000000000");
    }

    public void OnClickYoutube()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=VIDEO_ID");
    }
}
