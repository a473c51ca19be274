using System;
using System.Globalization;
using Lean.Localization;
using UnityEngine;

/// <summary>
/// Time helpers: the part load timer, notice ages and the weekly report check.
/// </summary>
public static class AgeCalculator
{
    public static DateTime begin;
    public static DateTime end;

    /// <summary>
    /// Turns a notice time (ISO 8601 text) into "5 phút trước" / "5 minutes ago"; after a week
    /// the date itself is shown.
    /// </summary>
    public static string DisplayTimeAgo(string time)
    {
        DateTime date = DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime();
        TimeSpan ago = DateTime.Now - date;
        bool english = LeanLocalization.CurrentLanguage == "English";
        if (ago.TotalMinutes < 1)
        {
            return english ? "just now" : "vừa xong";
        }
        if (ago.TotalHours < 1)
        {
            return (int)ago.TotalMinutes + (english ? " minutes ago" : " phút trước");
        }
        if (ago.TotalDays < 1)
        {
            return (int)ago.TotalHours + (english ? " hours ago" : " giờ trước");
        }
        if (ago.TotalDays < 7)
        {
            return (int)ago.TotalDays + (english ? " days ago" : " ngày trước");
        }
        return date.ToString("dd/MM/yyyy");
    }

    /// <summary>
    /// True once a week later than the first week the app was seen has begun, so there is a
    /// last week to report on. The first week is saved on the first call.
    /// </summary>
    public static bool IsNewWeek()
    {
        DateTime now = DateTime.Now;
        int week = ISOWeek.GetYear(now) * 100 + ISOWeek.GetWeekOfYear(now);
        int firstWeek = PlayerPrefs.GetInt("FirstWeek", 0);
        if (firstWeek == 0)
        {
            PlayerPrefs.SetInt("FirstWeek", week);
            return false;
        }
        return week > firstWeek;
    }
}
