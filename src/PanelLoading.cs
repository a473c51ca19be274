using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading view of the Game scene: the progress bar and its fill, the owl and the spaceship
/// that move between two points, and the percent text.
/// </summary>
public class PanelLoading : MonoBehaviour
{
    public Slider _slider;
    public GameObject FillFake;
    public GameObject Owl;
    public GameObject PhiThuyen;
    public Transform PointTo;
    public Transform PointFrom;
    public Text textLoading;
}
