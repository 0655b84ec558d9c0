// Stand-in for TextMeshPro (TMPro): the text and input field components that the plug-in sets.
// Nothing is rendered; the screen stand-in in GameScreen.cs reads text and fields as they are.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset
    {
    }

    public enum TextAlignmentOptions
    {
        TopLeft,
        Left,
        Center,
        MidlineLeft,
        BottomLeft
    }

    public class TextMeshProUGUI : Graphic
    {
        public string text;
        public TMP_FontAsset font;
        public float fontSize;
        public float fontSizeMin;
        public float fontSizeMax;
        public bool enableAutoSizing;
        public bool enableWordWrapping;
        public TextAlignmentOptions alignment;
        public Vector4 margin;
    }

    public class TMP_InputField : Selectable
    {
        public string text;
        public RectTransform textViewport;
        public TextMeshProUGUI textComponent;
        public TMP_FontAsset fontAsset;
        public float pointSize;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
