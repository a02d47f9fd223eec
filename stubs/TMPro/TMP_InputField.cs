// Stand-in for TextMeshPro's TMP_InputField: the text the user typed and the end-of-edit event
// (the player's "type" command sets the text, then sends onEndEdit).
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";

        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }
}
