// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI and TextMeshPro: the text and its alignment are kept values.
using System.Text;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public void SetText(StringBuilder sourceText)
        {
            text = sourceText.ToString();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Left = 513,
        Center = 514,
    }
}
