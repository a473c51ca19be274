/*
 * Holds inspector references to a title label, a top object and a bottom form.
 */
using UnityEngine;
using TMPro;

public class ShowLevelForm : MonoBehaviour
{
    public TMP_Text title;
    public GameObject top;
    public BottomForm bottom;
}
