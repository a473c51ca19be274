/*
 * MonoBehaviour exposing ClickRestorePurchaseButton for a button; neither method runs any
 * statements.
 */
using UnityEngine;

public class RestorePurchases : MonoBehaviour
{
    void Start()
    {
        
    }

    public void ClickRestorePurchaseButton()
    {
    }
}
