/*
 * Activation-code panel widgets; GetActiveCode returns the typed code with surrounding whitespace
 * trimmed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PCActiveCodeForm : MonoBehaviour
{
    public TMP_InputField _code;
    public Button _btnSend;
    public GameObject _error, _panelSuccess; 
    
    public string GetActiveCode()
    {
        return _code.text.Trim();
    }
}
