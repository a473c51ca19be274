/*
 * Disables each listed Button component, leaving its game object active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    public List<Button> buttons;

    public void InactiveAll()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].enabled = false;
        }
    }
}
