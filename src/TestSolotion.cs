using UnityEngine;

public class TestSolotion : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // systemWidth and systemHeight give the native display size, not the game's render
        // resolution.
        Debug.Log("Screen.width: " + Display.main.systemWidth);
        Debug.Log("Screen.height: " + Display.main.systemHeight);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
