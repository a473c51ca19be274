// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshProUGUI and TMP_InputField holding the text and the settings the code sets; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Alphanumeric, EmailAddress }

        public enum LineType { SingleLine }

        public enum InputType { Standard }

        public enum CharacterValidation { None, Name }

        string m_Text = "";

        // As in TextMesh Pro, a null text is kept as an empty one.
        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public LineType lineType;
        public InputType inputType;
        public TouchScreenKeyboardType keyboardType;
        public CharacterValidation characterValidation;
    }
}
