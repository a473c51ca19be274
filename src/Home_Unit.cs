using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unit header on the roadmap; its car images get their theme from HomeManager when the unit
/// appears.
/// </summary>
public class Home_Unit : MonoBehaviour
{
    public Text Name; // tên đơn vị bài học
    public Text Des; // mô tả bài học
    public string idUnit; // id của đơn vị bài học
    public Image[] Car; //hình nền chiếc xe
    public bool isCar;
    // Start is called before the first frame update
    void Start()
    {
        HomeManager.instance.ChangeThemeCarUnit(Car, isCar);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
