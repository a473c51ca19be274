using UnityEngine;

/// <summary>
/// Birthday step of the trial sign-up.
/// </summary>
public class DateController : MonoBehaviour
{
    public CalendarController calendar;
}
