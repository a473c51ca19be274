/*
 * A level button: a click stores its id as "LevelId" and its levelId as text under "TextLevel" in
 * PlayerPrefs, then has HomeManager reload the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Home_Level : MonoBehaviour
{

    public int id;
    public Text txtNameLevel;

    public int levelId;
    public TMP_Text numberVoca;
    public TMP_Text numberSten;

    public TMP_Text numberVocaInDetail;
    public TMP_Text numberStenInDetail;

    void Start()
    {

    }
    void Update()
    {
    }
    public void OnClickButtonLevel()
    {
        PlayerPrefs.SetInt("LevelId", id);
        PlayerPrefs.SetString("TextLevel", levelId.ToString());
        HomeManager.instance.LoadSceneHome();
    }
}
