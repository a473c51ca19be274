using System;
using UnityEngine;

/// <summary>
/// Date picker; holds the picked date.
/// </summary>
public class CalendarController : MonoBehaviour
{
    public DateTime selectedDate = DateTime.Today;

    // The server takes dates as yyyy-MM-dd, e.g. "2015-05-05".
    public string GetStringDate()
    {
        return selectedDate.ToString("yyyy-MM-dd");
    }
}
