using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notice popup: popUp1 shows a message, popUp2 asks parents to unlock the lesson.
/// </summary>
public class PanelPopUpThongBaoUnLock : MonoBehaviour
{
    public GameObject popUp1;
    public Text textPopUp1;
    public GameObject popUp2;
}
