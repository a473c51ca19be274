/*
 * Holds inspector references to the top bar, date, level and phone sections.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileForm : MonoBehaviour
{
    public TopController top;
    public DateController date;
    public LevelController level;
    public PhoneForm phone;
}
