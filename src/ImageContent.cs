using UnityEngine;
using UnityEngine.UI;

public class ImageContent : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Plays the attached sound each time the object is enabled, so an AudioSource is required on
    /// it.
    /// </summary>
    private void OnEnable()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
   
}
