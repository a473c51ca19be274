using UnityEngine;

/// <summary>
/// Local study reminders; present only in scenes that send them.
/// </summary>
public class DemoSendNotify : MonoBehaviour
{
    public static DemoSendNotify instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Sends the reminder once: the flag the roadmap checks is set here.
    /// </summary>
    public void SendStudyReminderAfterLock()
    {
        Debug.Log("Study reminder scheduled");
        PlayerPrefs.SetInt("SendNotiStudyUnlock", 1);
    }
}
