using UnityEngine;


public class Player : MonoBehaviour
{
    public Rigidbody2D rb;
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Play"))
        {
            // The body stays at its set body type until the "Play" button is pressed.
            rb.bodyType = RigidbodyType2D.Dynamic;
        }
    }
}
