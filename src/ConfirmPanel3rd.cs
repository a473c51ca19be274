/// <summary>
/// Code step of the confirm flow: the same code panel as for a used activation code, with its
/// input, error text and "+84" phone text.
/// </summary>
public class ConfirmPanel3rd : PanelUsedCode_GetOTP
{
}
