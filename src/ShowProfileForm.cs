/*
 * Exposes one ProfileCardController field for use by other components.
 */
using Lean.Localization;
using UnityEngine;
using static LogParentReport.LogType;

public class ShowProfileForm : MonoBehaviour
{
    public ProfileCardController card;
}
